using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    using Exception = System.Exception;
  /// <summary>
  /// Wizard page for searching connecting points
  /// </summary>
  internal partial class FindReferencePoints : SurveyWizardBasePage
  {
    private bool taskButtonIsCurrentlyExecuting;
    private SurveyApplication surveyApplication;

    /// <summary>
    /// Default constructor
    /// </summary>
    public FindReferencePoints()
    {
      InitializeComponent();
      dialogContentSelector.SessionFID = SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeListFID;
      Loaded += OnLoaded;
      Unloaded += OnUnloaded;
    }

    #region Overrides

    /// <summary>
    /// Property for SurveyApplication
    /// </summary>
    protected override SurveyApplication SurveyApplication
    {
      // Cached on first access so every later call uses the same instance.
      get { return surveyApplication ?? (surveyApplication = base.SurveyApplication); }
    }

    /// <summary>
    /// method for hide grid with error messages.
    /// </summary>
    protected override void OnBeforeTask()
    {
      HideWarningGroupBox();
    }

    /// <summary>
    /// Changes the visibility of the information group box
    /// while the warning section is not visible.
    /// </summary>
    /// <param name="visibility">Visibility parameter for save <see cref="Visibility"/></param>
    protected override void ChangeInformationVisibility(Visibility visibility)
    {
      // The information box stays as it is while the warning section is visible, so a pending
      // warning is not replaced by the information text.
      if (GroupBoxInformation.Visibility != visibility && warningSection.Visibility != Visibility.Visible)
      {
        GroupBoxInformation.Visibility = visibility;
      }
    }

    /// <summary>
    /// The Calculation Step which is to be reached with this Page
    /// </summary>
    /// <returns>The reached calculation step</returns>
    protected override CalculationSteps GetCalculationStep()
    {
      return CalculationSteps.ConnectionPointsFound;
    }

    /// <summary>
    /// Has to be overloaded. Method called for initialization of the Buttons on this Survey-Page
    /// This method is virtual instead of abstract to ease development. If you have a Page with no buttons to hide or no links to disable to
    /// (for example a page with no actions at all such as a welcome screen)
    /// you are not forced to implement an empty method then.
    /// </summary>
    public override void InitSurveyUI()
    {
      EnableFinishButton();
      UpdateNavigation();
    }
    #endregion

    /// <summary>
    /// Updates the Link-Availability at the left navigation-panel of the dialog if the situation in the page has changed
    /// </summary>
    protected override void UpdateNavigation()
    {
      // Links are refreshed only when this page's step is the current one; an undefined step
      // disables all links after this page instead.
      if (SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == GetCalculationStep())
      {
        SurveyApplication.UpdateNavigationLinks();
        if (SurveyApplication.DataObject.WizardControl.NextButton != null)
        {
          SurveyApplication.DataObject.WizardControl.NextButton.Focus();
        }
      }
      else if (SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.Undefined)
      {
        Controller.DisableFollowingNavigationLinks();
      }
    }

    /// <summary>
    /// Called when the TaskButton is clicked
    /// </summary>
    /// <param name="sender">the button</param>
    /// <param name="e">the event data</param>
    protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
    {
      base.OnTaskBtnClicked(sender, e);

      if (!SurveyApplication.DataObject.Cache.SurveyCalculationProject.IsValid)
      {
        MessageBox.Show(
          Properties.Resources.MessageSomeSettingsOfTheCalculationProjectAreInvalid +
          SurveyApplication.DataObject.Cache.SurveyCalculationProject.Error,
          Properties.Resources.MessageInvalidCalculationProject, MessageBoxButton.OK, MessageBoxImage.Warning);
        return;
      }

      taskButtonIsCurrentlyExecuting = true;


      // Results come back through these shared containers because the worker returns nothing; the
      // list is filled and the container set only after FindConnectingPoints returns.
      var candidates = new List<SurveyConnectingPointMeta>();
      var intResult = new ObjectContainer();
      // Must be done in a separate thread since it could take very long
      var workerThread = new BackgroundJob<object>(WorkerThread_SearchConnectingPoints);
      var statusForm = StatusForm<object>.CreateContinuousForm(workerThread);
      statusForm.CancelButtonEnabled = true;
      // Cancel aborts the thread outright, so the worker converts ThreadAbortException into
      // WizardStepAbortException for the catch below.
      statusForm.AbortThreadOnCancel = true;
      statusForm.Parameters = new object[]
                                {
                                  candidates,
                                  intResult,
                                  SurveyApplication.Document,
                                  SurveyApplication.DataObject.Cache.SurveyCalculationProject
                                };

      try
      {
        statusForm.ShowDialog();
      }
      catch (StatusFormException sfe)
      {
        // A cancel aborts the worker thread, which rethrows as WizardStepAbortException; that is a
        // normal user stop, so nothing is shown or logged.
        if (sfe.InnerException != null && sfe.InnerException is WizardStepAbortException)
        {
          return;
        }
        var scp = SurveyApplication.DataObject.Cache.SurveyCalculationProject;
        // Only a SurveyDataException on an unchanged calculation project is treated as a data
        // problem and shown as the warning section; every other failure, or one on a changed
        // project, is rethrown unchanged.
        if (sfe.InnerException == null || !(sfe.InnerException is SurveyDataException) || scp.Changed)
        {
          throw;
        }
        ShowWarningGroupBox();
        // After a data error the wizard must not carry on automatically into later steps, so the
        // finish run stops here.
        SurveyApplication.WizardController.FinishRunMode = false;
        log4net.LogManager.GetLogger(typeof(FindReferencePoints)).Warn(
          string.Format(Properties.Resources.LogFindReferencePointsFailed, scp.Name, scp.FID), sfe.InnerException);

        return;
      }
      finally
      {
        // Cleared on every exit path, including the early return and rethrow, so property change
        // handling resumes after the search.
        taskButtonIsCurrentlyExecuting = false;
      }

      // Show dialog only if connecting points were found in this calculation step
      if (candidates.Count > 0 && SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.ConnectionPointsFound)
      {
        // intResult.O holds the total detail point count set by the worker; it is only read after
        // a successful run, where the worker has assigned it.
        var showNoConnectionPointsFound = new NoConnectionPointsFound(candidates, (int)intResult.O)
        {
          Owner = SurveyApplication
        };
        showNoConnectionPointsFound.ShowDialog();
        IsUserInteraction = true;
      }
    }

    /// <summary>
    /// Method used when the hibernation state was deleted
    /// and this wizard page is in the wrong calculation step.
    /// </summary>
    private void AdjustDoneCalculationSteps()
    {
      // Changing active measurements invalidates results from this step onward, so the project is
      // reset when it had reached connection points or beyond.
      if (SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.ConnectionPointsFound)
      {
        SurveyApplication.DataObject.Cache.SurveyCalculationProject.ResetCalculationStep();
      }
      SurveyApplication.UpdateNavigationLinks();
      UpdateUI();
    }

    /// <summary>
    /// ShowWarningGroupBox
    /// </summary>
    private void ShowWarningGroupBox()
    {
      if (warningSection.Visibility != Visibility.Visible)
      {
        warningSection.Visibility = Visibility.Visible;
      }

      if (GroupBoxInformation.Visibility == Visibility.Visible)
      {
        GroupBoxInformation.Visibility = Visibility.Collapsed;
      }
    }

    /// <summary>
    /// HideWarningGroupBox
    /// </summary>
    private void HideWarningGroupBox()
    {
      if (warningSection.Visibility != Visibility.Collapsed)
      {
        warningSection.Visibility = Visibility.Collapsed;
      }
    }

    #region Event Handlers
    /// <summary>
    /// Load Methode
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      try
      {
        SurveyApplication.DataObject.Cache.SurveyCalculationProject.PropertyChanged +=
          SurveyCalculationProject_PropertyChanged;
      }
      catch (Exception ex)
      {
        ExceptionHandlingManager.ShowExceptionDialog(ex);
      }
    }

    /// <summary>
    /// Unload Methode for separate events on unloaded page.
    /// </summary>
    /// <param name="sender">sender</param>
    /// <param name="e">e</param>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      try
      {
        // On unload the data object or project may already be gone, so the handler is detached
        // only when both still exist.
        if (SurveyApplication.DataObject != null && SurveyApplication.DataObject.Cache.SurveyCalculationProject != null)
        {
          SurveyApplication.DataObject.Cache.SurveyCalculationProject.PropertyChanged -= SurveyCalculationProject_PropertyChanged;
        }
      }
      catch (Exception ex)
      {
        ExceptionHandlingManager.ShowExceptionDialog(ex);
      }
    }

    /// <summary>
    /// Handler if properties of the calculation project changed
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="e">event data</param>
    private void SurveyCalculationProject_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The worker thread raises property changes too; UpdateUI only runs on the STA UI thread and
      // not while the search task is running, so it never touches controls from the background
      // thread or redraws mid-run.
      if (!taskButtonIsCurrentlyExecuting && Thread.CurrentThread.GetApartmentState() ==
          ApartmentState.STA)
      {
        UpdateUI();
      }
    }

    /// <summary>
    /// Handler if set all detail points active button is clicked
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="e">event data</param>
    public void OnActivateDetailPoints(object sender, RoutedEventArgs e)
    {
      try
      {
        // Once any calculation step is done, the user must confirm that modifying data invalidates
        // the computation; any answer other than Yes leaves everything untouched.
        if (SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >
          CalculationSteps.Undefined)
        {
          if (MessageBox.Show(Properties.Resources.InvalidateComputationModifyData,
            Properties.Resources.InvalidateComputationModifyDataTitle,
            MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
          {
            return;
          }
        }

        SurveyLogic.SetActiveAllDetailPointMeasurements(SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID,
                                                        SurveyApplication.DataObject.TBConnection);
        // Reload picks up the measurement flags written to the database before the steps are
        // adjusted.
        SurveyApplication.DataObject.Cache.SurveyCalculationProject.Reload();
        AdjustDoneCalculationSteps();
      }
      catch (Exception ex)
      {
        ExceptionHandlingManager.ShowExceptionDialog(ex);
      }
    }

    /// <summary>
    /// Handler if set all detail points in active button  is clicked
    /// </summary>
    /// <param name="sender">the sender</param>
    /// <param name="e">event data</param>
    public void OnDeactivateDetailPoints(object sender, RoutedEventArgs e)
    {
      try
      {
        if (SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >
         CalculationSteps.Undefined)
        {
          if (MessageBox.Show(Properties.Resources.InvalidateComputationModifyData,
            Properties.Resources.InvalidateComputationModifyDataTitle,
            MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
          {
            return;
          }
        }

        SurveyLogic.SetInActiveAllDetailPointMeasurements(
          SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID, SurveyApplication.DataObject.TBConnection);
        SurveyApplication.DataObject.Cache.SurveyCalculationProject.Reload();
        AdjustDoneCalculationSteps();
      }
      catch (Exception ex)
      {
        ExceptionHandlingManager.ShowExceptionDialog(ex);
      }
    }
    #endregion

    /// <summary>
    /// Searches the connecting points
    /// </summary>
    /// <param name="progressForm">The progress form</param>
    /// <param name="parameters">The parameters</param>
    private void WorkerThread_SearchConnectingPoints(IStatusDisplay progressForm, params object[] parameters)
    {
      // Order matches the Parameters array built in OnTaskBtnClicked: candidates, result
      // container, document, calculation project.
      var candidates = parameters[0] as List<SurveyConnectingPointMeta>;
      var intResult = parameters[1] as ObjectContainer;
      var document = parameters[2] as Document;
      var scp = parameters[3] as SurveyCalculationProject;

      try
      {
        using (var mapDrawBurst = SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
        {
          progressForm.Status = Properties.Resources.WaitForSearchingConnectingPoints;
          var calculation = new SurveyCalculation(scp, document.Application.Documents);
          int totalDetailPoints;
          ICollection<SurveyConnectingPointMeta> connectingPoints;
          calculation.FindConnectingPoints(out totalDetailPoints, out connectingPoints);
          foreach (var cp in connectingPoints)
          {
            candidates.Add(cp);
          }
          intResult.O = totalDetailPoints;
        }
      }
      catch (ThreadAbortException)
      {
        // Turns the abort into an exception the UI thread recognises as a cancel rather than an
        // error.
        throw new WizardStepAbortException();
      }
    }
    
  }
}
