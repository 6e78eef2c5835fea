using System;
using System.Windows;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
  /// <summary>
  /// Interaction logic for CreateOperator.xaml
  /// </summary>
  partial class CreateOperator
  {
    #region Members

    /// <summary>
    /// Member which stores operator object
    /// </summary>
    SurveyOperator surveyOperator;
    /// <summary>
    /// Instance of OperatorLayer
    /// </summary>
    readonly OperatorLayer operatorLayer;

    #endregion

    #region Constructor

    /// <summary>
    /// Create Operator constructor.
    /// </summary>
    public CreateOperator()
    {
      // The window is meant to be shown modally; callers read SurveyOperator afterwards, and null
      // means it was cancelled or validation never passed.
      InitializeComponent();
      Icon = SurveyApplication.SurveyIcon;
      operatorLayer = new OperatorLayer();

      // Get the keyboard focus to name textbox
      TextBoxOperatorName.Focus();
      // Bound on the mediator, not LayoutRoot, so the validation rules can see the same
      // OperatorLayer as the text boxes.
      CreateOperatorMediator.DataContext = operatorLayer;
    }

    #endregion

    #region Properties
    /// <summary>
    /// SurveyApplication singleton access.
    /// </summary>
    SurveyApplication SurveyApplication
    {
      get { return WeakSingleton<SurveyApplication>.Instance; }
    }

    /// <summary>
    /// Property to get TheSurveyOperator
    /// </summary>
    internal SurveyOperator SurveyOperator
    {
      get
      {
        return surveyOperator;
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// A Utility method for Creating new Operator.
    /// </summary>
    private void CreateNewSurveyOperator()
    {
      //Set the survey operator object with all required parameters
      surveyOperator = SurveyOperator.Create(this.SurveyApplication.DataObject.TBConnection);
      // The fields are copied from the form after Create, so the values the user entered override
      // whatever Create sets by default.
      surveyOperator.Name = operatorLayer.Name;
      surveyOperator.Shortcut = operatorLayer.Shortcut;
      surveyOperator.Remark = operatorLayer.Remark;

    }

    #endregion

    #region Handlers

    /// <summary>
    /// OnOk_Clicked.
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="e">The event data.</param>
    void OK_Clicked(object sender, RoutedEventArgs e)
    {
      try
      {
        // When validation fails the window stays open and SurveyOperator remains null.
        if (CreateOperatorMediator.ValidateObservedControls())
        {
          //Call the utility method to create new survey operator.
          CreateNewSurveyOperator();
          Close();
        }
      }
      catch (Exception exception)
      {
        ExceptionHandlingManager.ShowExceptionDialog(exception);
      }
    }

    /// <summary>
    /// OnCancel_Clicked.
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="e">The event data.</param>
    void Cancel_Clicked(object sender, RoutedEventArgs e)
    {
      try
      {
        // Clears any earlier result so the caller sees that the dialog was cancelled.
        surveyOperator = null;
        Close();
      }
      catch (Exception exception)
      {
        ExceptionHandlingManager.ShowExceptionDialog(exception);
      }
    }

    /// <summary>
    /// Create Operator Handle Help Clicked.
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="args">The event data.</param>
    private void OnHelpClicked(object sender, RoutedEventArgs args)
    {
      try
      {
        this.SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyCreateOperator);
      }
      catch (Exception exception)
      {
        ExceptionHandlingManager.ShowExceptionDialog(exception);
      }
    }
    #endregion
  }
}
