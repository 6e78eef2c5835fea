/*
 * A wizard page that builds the network plan for the cached calculation project in a background
 * job, shown in a status dialog that can be cancelled. The handler is set up much like the
 * approximation page, with two differences: the status text names the project before the job
 * starts, and the status display is handed to BuildNetPlan so it can report progress. A thread
 * abort from Cancel becomes a WizardStepAbortException and ends the click silently. A
 * SurveyDataException on an unchanged project shows the warning and is logged, without touching
 * FinishRunMode. Other failures propagate.
 */
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.API.Logic.Net;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using OSGeo.MapGuide.Geometry;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    /// <summary>
    /// Class represents the CreateNetworkPlan page which can be set to the Wizard
    /// </summary>
    internal partial class CreateNetworkPlan : SurveyWizardBasePage
    {

        /// <summary>
        /// Creates a new CreateNetworkPlan page
        /// </summary>
        public CreateNetworkPlan()
        {
            InitializeComponent();
        }

        protected override void OnBeforeTask()
        {
            // Clears any earlier warning so the information box can be shown again through
            // ChangeInformationVisibility.
            HideWarningGroupBox();
        }

        protected override void ChangeInformationVisibility(Visibility visibility)
        {
            // The information box is never made visible over an active warning.
            if ((this.GroupBoxInformation.Visibility != visibility) && (this.warningSection.Visibility != Visibility.Visible))
            {
                this.GroupBoxInformation.Visibility = visibility;
            }
        }

        /// <summary>
        /// Returns the calculation step for this page
        /// </summary>
        /// <returns></returns>
        protected override CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.BuildNetPlan;
        }

        public override void InitSurveyUI()
        {
            // Finish stays disabled on this page. There is no override of UpdateNavigation here.
            DisableFinishButton();
        }

        protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
            base.OnTaskBtnClicked(sender, e);

            BackgroundJob<object> job = new BackgroundJob<object>(this.NetplanCalcProject_WorkerThread);
            StatusForm<object> statusForm2 = new StatusForm<object>(job);
            statusForm2.CancelButtonEnabled = true;
            statusForm2.AbortThreadOnCancel = true;
            // The initial status names the project, for example "Project A", before the worker
            // replaces it through the status display.
            statusForm2.Status = string.Format(Properties.Resources.BuildNetplanForProject,
                this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.Name);
            // Positional contract with the worker: the document goes at index 0 and the project at
            // index 1.
            statusForm2.Parameters = new object[] { this.SurveyApplication.Document, this.SurveyApplication.DataObject.Cache.SurveyCalculationProject };

            try
            {
                statusForm2.ShowDialog();
            }
            catch (StatusFormException sfe)
            {
                if (sfe.InnerException != null && sfe.InnerException is WizardStepAbortException)
                {
                    // A user cancel ends the click without a warning or a log entry.
                    return;
                }

                SurveyCalculationProject project = this.SurveyApplication.DataObject.Cache.SurveyCalculationProject;

                // The project is read again from the cache at catch time. A data error is
                // downgraded to a warning only if that project's Changed flag is false. Otherwise
                // the exception is rethrown.
                if (sfe.InnerException != null && sfe.InnerException is SurveyDataException && !project.Changed)
                {
                    ShowWarningGroupBox();
                    log4net.ILog log = log4net.LogManager.GetLogger(typeof(CreateNetworkPlan));
                    log.Warn(String.Format(Properties.Resources.LogBuildNetworkPlanFailed, project.Name, project.FID), sfe.InnerException);
                }
                else
                {
                    throw;
                }
            }
        }

        private void NetplanCalcProject_WorkerThread(IStatusDisplay progressForm, params object[] parameters)
        {
            // The "as" casts yield null for a mismatched entry instead of throwing here.
            Document doc = parameters[0] as Document;
            SurveyCalculationProject calcProject = parameters[1] as SurveyCalculationProject;

            try
            {
                using (MapDrawBurst mapDrawBurst = this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                {
                    SurveyCalculation surveyCalc = new SurveyCalculation(calcProject, doc.Application.Documents);
                    // BuildNetPlan receives the status display and can update the dialog text
                    // while it runs.
                    surveyCalc.BuildNetPlan(progressForm);
                }
            }
            catch (ThreadAbortException)
            {
                // Turns the abort from Cancel into the quiet-stop exception that OnTaskBtnClicked
                // recognises.
                throw new WizardStepAbortException();
            }
        }

        /// <summary>
        /// Shows the warning and hides, but does not collapse, the information box.
        /// </summary>
        private void ShowWarningGroupBox()
        {
            if (this.warningSection.Visibility != Visibility.Visible)
            {
                this.warningSection.Visibility = Visibility.Visible;
            }

            if (this.GroupBoxInformation.Visibility == Visibility.Visible)
            {
                this.GroupBoxInformation.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// A Collapsed section stays collapsed. Any other state becomes Hidden.
        /// </summary>
        private void HideWarningGroupBox()
        {
            if (this.warningSection.Visibility != Visibility.Collapsed)
            {
                this.warningSection.Visibility = Visibility.Hidden;
            }
        }



    }
}
