using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using log4net;

using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;


namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    /// <summary>
    /// Interaction logic for FindConnectingPoints.xaml
    /// </summary>
    internal partial class FindConnectingPoints : SurveyWizardBasePage
    {
        private SurveyIdenticalPointPairs identicalPointPairs;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindConnectingPoints"/> class.
        /// </summary>
        public FindConnectingPoints()
        {
            InitializeComponent();
            this.dialogContentSelector.SessionFID = this.SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeListFID;
        }

        /// <summary>
        /// Executes the custom actions which occur before the current task is executed.
        /// </summary>
        protected override void OnBeforeTask()
        {
            this.HideWarningGroupBox();
        }

        /// <summary>
        /// Changes the visibility of the task-area-section (information groupbox)
        /// </summary>
        /// <param name="visibility">The desired visibility option</param>
        protected override void ChangeInformationVisibility(Visibility visibility)
        {
            // While the warning is shown, the information box is not made visible again, so the
            // two boxes never show at the same time.
            if (this.GroupBoxInformation.Visibility != visibility && this.warningSection.Visibility != Visibility.Visible)
            {
                this.GroupBoxInformation.Visibility = visibility;
            }
        }

        protected override CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.FindConnectingPoints;
        }

        #region ISurveyWizardPage implementations

        /// <summary>
        /// Initialises user interface by setting the correct button states, checking navigation panel visibility and so on.
        /// </summary>
        public override void InitSurveyUI()
        {
            this.EnableFinishButton();
            this.UpdateNavigation();

            //Enables or disables the skip State of the Navigation link, depending on the session property UseFindExistingPoints
            if (this.SurveyApplication.DataObject.NavigationPanel.FindExistingPoints.IsSkipable == this.SurveyApplication.DataObject.SurveySettings.UseFindExistingPoints)
            {
                this.SurveyApplication.DataObject.NavigationPanel.FindExistingPoints.IsSkipable = !this.SurveyApplication.DataObject.SurveySettings.UseFindExistingPoints;
            }
        }

        /// <summary>
        /// Update navigation buttons and Navigation links status in Navigation panel
        /// concerning the current calculation step in SurveyCalculationProject data object.
        /// </summary>
        protected override void UpdateNavigation()
        {
            if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == this.GetCalculationStep())
            {
                this.SurveyApplication.UpdateNavigationLinks();

                if (this.SurveyApplication.DataObject.WizardControl.NextButton != null)
                {
                    this.SurveyApplication.DataObject.WizardControl.NextButton.Focus();
                }
            }
            else if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.GridSetup)
            {
                // Grid Setup is the current step --> disable the following links. Otherwise regrid might be necessary
                this.Controller.DisableFollowingNavigationLinks();
            }
        }
        #endregion

        protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
            base.OnTaskBtnClicked(sender, e);

            // Get current converter object and application
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;

            // Prepare background operation
            BackgroundJob<object> job = new BackgroundJob<object>(this.WorkerThread_ButtonSearchIdenticalPoints);

            // Show form without window
            StatusForm<object> progressForm = StatusForm<object>.CreateContinuousForm(job);
            // Cancelling aborts the worker thread outright. The ThreadAbortException is handled in
            // the worker and rethrown as a step abort.
            progressForm.CancelButtonEnabled = true;
            progressForm.AbortThreadOnCancel = true;
            progressForm.Parameters = new object[] {
                                            surveyApplication.Document,
                                            surveyApplication.DataObject.Cache.SurveyCalculationProject,
                                            this.identicalPointPairs
            };
            try
            {
                // Show the form
                progressForm.ShowDialog();
            }
            catch (StatusFormException statusEx)
            {
                // A cancel, or an abort of the worker thread, arrives wrapped as
                // WizardStepAbortException. Pairs collected so far are dropped, so no partial
                // review dialog opens.
                if (statusEx.InnerException != null && (statusEx.InnerException is WizardStepAbortException))
                {
                    this.identicalPointPairs = null;
                    return;
                }

                // Faulty survey data is only turned into a warning when the project has no unsaved
                // changes. In every other case the exception is rethrown to the caller.
                if (statusEx.InnerException != null && statusEx.InnerException is SurveyDataException &&
                    !surveyApplication.DataObject.Cache.SurveyCalculationProject.Changed)
                {
                    this.ShowWarningGroupBox();

                    // Stops an automatic finish run, so the user stays on this page and sees the
                    // warning.
                    this.SurveyApplication.WizardController.FinishRunMode = false;

                    ILog logger = LogManager.GetLogger(typeof(FindConnectingPoints));
                    logger.Warn(
                        string.Format(Properties.Resources.LogFindConnectingPointsFailed, surveyApplication.DataObject.Cache.SurveyCalculationProject.Name, surveyApplication.DataObject.Cache.SurveyCalculationProject.FID), 
                        statusEx.InnerException);

                    return;
                }

                throw;
            }
        }

        protected override void TaskBtnFinished()
        {
            base.TaskBtnFinished();

            // Get current converter object and application
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;

            // Search critical point pairs found while checking identical points.
            if (this.identicalPointPairs != null && surveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.FindConnectingPoints)
            {
                CriticalIdenticalPoints identicalPointsDialog = new CriticalIdenticalPoints(surveyApplication.Document.Application, this.identicalPointPairs);

                // Open critical identical points dialog
                this.SurveyApplication.DataObject.OpenCriticalIdenticalPointsWindow(identicalPointsDialog);

                this.identicalPointPairs = null;

                // Needed for course selection in option dialog
                this.IsUserInteraction = true;
            }      
        }

        /// <summary>
        /// Worker thread for search identical points.
        /// </summary>
        /// <param name="progressForm">The progress form.</param>
        /// <param name="parameters">The parameters.</param>
        private void WorkerThread_ButtonSearchIdenticalPoints(Data.Util.IStatusDisplay progressForm, params object[] parameters)
        {
            Document document = parameters[0] as Document;
            SurveyCalculationProject surveyCalculationData = parameters[1] as SurveyCalculationProject;

            try
            {
                // Backup draw mode
                using (MapDrawBurst drawBurst = this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                {
                    // Update progress form
                    progressForm.Status = Properties.Resources.WaitForSearchingIdenticalPoints;

                    FieldCodeDiffersHandler fcDifferHandler = new FieldCodeDiffersHandler(this.ShowQuestionMessageBox);
                    AddCriticalPointPairHandler addCritPointPairHandler = new AddCriticalPointPairHandler(this.addCriticalPointPair);

                    SurveyCalculation svyCalc = new SurveyCalculation(surveyCalculationData, document.Application.Documents);
                    svyCalc.FindIdenticalPoints(fcDifferHandler, addCritPointPairHandler);
                }
            }
            // If searching identical points has been cancelled
            catch (FindIdenticalPointsAbortException)
            {
                throw new WizardStepAbortException();
            }
            catch (ThreadAbortException)
            {
                throw new WizardStepAbortException();
            }
        }

        /// <summary>
        /// Called from the worker thread by the identical-point search each time two matched points
        /// carry different field codes. The arguments are copied into fields because the dialog
        /// must be built on the UI thread, and Dispatcher.Invoke here passes no arguments. The call
        /// blocks until the dialog closes, and the result is read back from the dialog field.
        /// </summary>
        private ConnectWhenFieldCodesAreNotIdentical ShowQuestionMessageBox(long fidFirst, string identifierFirst, string fieldcodeFirst, long fidSecond, string identifierSecond, string fieldcodeSecond)
        {
            this.fidFirst = fidFirst;
            this.identifierFirst = identifierFirst;
            this.fieldcodeFirst = fieldcodeFirst;

            this.fidSecond = fidSecond;
            this.identifierSecond = identifierSecond;
            this.fieldcodeSecond = fieldcodeSecond;

            //Target IsAccessCheck -> different thread access
            if (this.Dispatcher.CheckAccess())
                OpenDifferentFieldCodeDialog();
            else
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                           new OpenDifferentFieldCodeHandler(OpenDifferentFieldCodeDialog));

            // Marks that the user was asked, so the run is treated as interactive afterwards.
            this.IsUserInteraction = true;

            return this.differentFieldCodeDialog.Result;
        }

        /// <summary>
        /// These fields hand the arguments of ShowQuestionMessageBox over to the UI thread. They
        /// are only valid between the assignment and the end of the Invoke call, and one question
        /// at a time.
        /// </summary>
        delegate void OpenDifferentFieldCodeHandler();
        DifferentFieldCode differentFieldCodeDialog;

        long fidFirst;
        string identifierFirst;
        string fieldcodeFirst;

        long fidSecond;
        string identifierSecond;
        string fieldcodeSecond;

        private void OpenDifferentFieldCodeDialog()
        {
            // Get current converter object and application
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;

            // Needed to make dialog modal
            this.differentFieldCodeDialog = new DifferentFieldCode(this.fidFirst, this.identifierFirst, 
                this.fieldcodeFirst, this.fidSecond, this.identifierSecond, this.fieldcodeSecond, surveyApplication.Document);
            // Setting the owner keeps the dialog above the wizard window and makes it modal to it.
            this.differentFieldCodeDialog.Owner = this.SurveyApplication;

            this.differentFieldCodeDialog.ShowDialog();
        }
        /// <summary>
        /// Add a identical point pair to the collection of critical point pairs.
        /// </summary>
        /// <param name="identicalPointPair">pair of identcal points.</param>
        private void addCriticalPointPair(SurveyIdenticalPointPair identicalPointPair)
        {
            if (identicalPointPair != null)
            {
                if (this.identicalPointPairs == null)
                {
                    this.identicalPointPairs = new SurveyIdenticalPointPairs();
                }

                this.identicalPointPairs.Add(identicalPointPair);
            }
        }

        /// <summary>
        /// Shows the warning group box.
        /// </summary>
        private void ShowWarningGroupBox()
        {
            if (this.warningSection.Visibility != Visibility.Visible)
            {
                this.warningSection.Visibility = Visibility.Visible;
            }

            if (this.GroupBoxInformation.Visibility == Visibility.Visible)
            {
                this.GroupBoxInformation.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Hides the warning group box.
        /// </summary>
        private void HideWarningGroupBox()
        {
            if (this.warningSection.Visibility != Visibility.Collapsed)
            {
                this.warningSection.Visibility = Visibility.Collapsed;
            }
        }
    }
}
