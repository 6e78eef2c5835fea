/*
 * Dialog that builds a new survey instrument from the name, commentary and type the user enters.
 * The fields bind to an InstrumentManagerLayer set as LayoutRoot's data context. Create validates
 * them through the mediator, creates the instrument on the application's TBConnection, copies the
 * name and commentary, and closes. The caller reads SurveyInstrument after the window closes; it
 * stays null unless Create succeeded.
 */
using System;
using System.Windows;

using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{    
    using Exception = System.Exception;
  partial class CreateInstrument
  {
    #region Members
    readonly InstrumentManagerLayer instrumentManagerLayer;
    SurveyInstrument surveyInstrument;
    TranslatedSurveyInstrumentType translatedSurveyInstrumentType;
    #endregion

    #region Construction
    public CreateInstrument()
    {
      InitializeComponent();
      Icon = SurveyApplication.SurveyIcon;
      instrumentManagerLayer = new InstrumentManagerLayer();

      //Get the keyboard focus to name textbox
      InstrumentNameTextBox.Focus();
      // Bindings in the layout read from and write to instrumentManagerLayer, which
      // OnCreateClicked then reads.
      LayoutRoot.DataContext = instrumentManagerLayer;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Get the survey application object
    /// </summary>
    SurveyApplication SurveyApplication
    {
      get { return WeakSingleton<SurveyApplication>.Instance; }
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// get instrument object
    /// </summary>
    internal SurveyInstrument SurveyInstrument
    {
      get
      {
        return surveyInstrument;
      }
    }

    /// <summary>
    /// get translated instrument type
    /// </summary>
    public TranslatedSurveyInstrumentType TranslatedSurveyInstrumentType
    {
      get
      {
        // Each read builds a new instance and overwrites the field.
        translatedSurveyInstrumentType = new TranslatedSurveyInstrumentType();
        return translatedSurveyInstrumentType;
      }
    }
    #endregion

    #region Handlers
    void OnCreateClicked(object sender, RoutedEventArgs e)
    {
      try
      {
        // When validation fails nothing is created and the dialog stays open.
        if (CreateInstrumentMediator.ValidateObservedControls())
        {
          //Set the survey instrument object with all required parameters
          if (instrumentManagerLayer.Type != SurveyInstrumentType.All)
          {
            // All stands for no single type, so the overload without a type is used instead.
            surveyInstrument = SurveyInstrument.Create(this.SurveyApplication.DataObject.TBConnection, instrumentManagerLayer.Type);
          }
          else
          {
            surveyInstrument = SurveyInstrument.Create(this.SurveyApplication.DataObject.TBConnection);
          }
          surveyInstrument.Name = instrumentManagerLayer.Name;
          surveyInstrument.Commentary = instrumentManagerLayer.Commentary;
          // Close runs only after the instrument is filled; an exception leaves the dialog open
          // with an error shown.
          Close();
        }      
      }
      catch (Exception exception)
      {
        ExceptionHandlingManager.ShowExceptionDialog(exception);
      }
    }
    void OnCancelClicked(object sender, RoutedEventArgs e)
    {
      try
      {
        // Cancel leaves SurveyInstrument null so the caller gets no instrument.
        surveyInstrument = null;
        Close();
      }
      catch (Exception exception)
      {
        ExceptionHandlingManager.ShowExceptionDialog(exception);
      }
    }

    /// <summary>
    /// Create Instrument Handle Help Clicked.
    /// </summary>
    /// <param name="sender">The object where the event handler is attached.</param>
    /// <param name="args">The event data.</param>
    private void OnHelpClicked(object sender, RoutedEventArgs args)
    {
      // Opens the create-instrument help topic through the host application.
      this.SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyCreateInstrument);
    }
    #endregion
  }
}
