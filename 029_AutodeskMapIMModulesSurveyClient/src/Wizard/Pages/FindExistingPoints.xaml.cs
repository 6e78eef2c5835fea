using System.Threading;
using System.Windows;

using log4net;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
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
    /// Interaction logic for FindExistingPoints.xaml
    /// </summary>
    internal partial class FindExistingPoints : SurveyWizardBasePage
    {
        private SurveyIdenticalPointPairs identicalPointPairs;

        /// <summary>
        /// Initializes a new instance of the <see cref="FindExistingPoints"/> class.
        /// </summary>
        public FindExistingPoints()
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
            // The information box stays hidden while the warning is visible.
            if (this.GroupBoxInformation.Visibility != visibility && this.warningSection.Visibility != Visibility.Visible)
            {
                this.GroupBoxInformation.Visibility = visibility;
            }
        }

        protected override CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.FindExistingPoints;
        }

        #region ISurveyWizardPage implementations

        /// <summary>
        /// Initialises user interface by setting the correct button states, checking navigation panel visibility and so on.
        /// </summary>
        public override void InitSurveyUI()
        {
            this.EnableFinishButton();
            this.UpdateNavigation();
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
        }
        #endregion

        protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
            base.OnTaskBtnClicked(sender, e);

            // Get current converter object and application
            SurveyApplication surveyApplication = WeakSingleton<SurveyApplication>.Instance;

            // Prepare background operation
            BackgroundJob<object> job = new BackgroundJob<object>(this.WorkerThread_ButtonSearchExistingPoints);

            // Show form without window
            StatusForm<object> progressForm = StatusForm<object>.CreateContinuousForm(job);
            progressForm.CancelButtonEnabled = true;
            // Cancelling aborts the worker thread. The worker turns the ThreadAbortException into
            // WizardStepAbortException.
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
                // Cancel or abort: the partial critical pairs are discarded and the step ends
                // quietly.
                if (statusEx.InnerException != null && (statusEx.InnerException is WizardStepAbortException))
                {
                    this.identicalPointPairs = null;
                    return;
                }

                // Faulty survey data is shown as a warning only when the project has no unsaved
                // changes. Otherwise the exception is rethrown.
                if (statusEx.InnerException != null && statusEx.InnerException is SurveyDataException &&
                    !surveyApplication.DataObject.Cache.SurveyCalculationProject.Changed)
                {
                    this.ShowWarningGroupBox();

                    // Stops an automatic finish run, so the warning on this page is seen.
                    this.SurveyApplication.WizardController.FinishRunMode = false;

                    ILog logger = LogManager.GetLogger(typeof(FindExistingPoints));
                    logger.Warn(
                        string.Format(Properties.Resources.LogFindExistingPointsFailed, surveyApplication.DataObject.Cache.SurveyCalculationProject.Name, surveyApplication.DataObject.Cache.SurveyCalculationProject.FID), 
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

            // Search critical point pairs found while checking existing points.
            if (this.identicalPointPairs != null && surveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.FindExistingPoints)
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

        /// <summary>
        /// Worker thread for search exitsting points.
        /// </summary>
        /// <param name="progressForm">The progress form.</param>
        /// <param name="parameters">The parameters.</param>
        private void WorkerThread_ButtonSearchExistingPoints(Data.Util.IStatusDisplay progressForm, params object[] parameters)
        {
            Document document = parameters[0] as Document;
            SurveyCalculationProject surveyCalculationData = parameters[1] as SurveyCalculationProject;

            try
            {
                // Backup draw mode
                using (MapDrawBurst drawBurst = this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                {
                    // Update progress form
                    progressForm.Status = Properties.Resources.WaitForSearchingExistingPoints;

                    AddCriticalPointPairHandler addCriticalPointPairHandler = new AddCriticalPointPairHandler(this.addCriticalPointPair);

                    SurveyCalculation svyCalc = new SurveyCalculation(surveyCalculationData, document.Application.Documents);
                    svyCalc.FindExistingPoints(addCriticalPointPairHandler);
                }
            }
            catch (ThreadAbortException)
            {
                throw new WizardStepAbortException();
            }
        }
    }
}
