/*
 * A wizard page that runs the approximate-coordinate calculation for the cached calculation
 * project in a background job, shown in a status dialog that can be cancelled. The task button
 * handler passes the document and the project to the worker through the status form's Parameters
 * array, and the worker unpacks them by position. A cancel aborts the worker thread, which turns
 * into a WizardStepAbortException and ends the click without a message. A SurveyDataException on a
 * project whose Changed flag is false shows the warning section, clears FinishRunMode and logs a
 * warning. Any other failure is rethrown.
 */
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Graphic.VectorGraphic;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using log4net;
using Autodesk.Map.IM.Modules.Survey.API.Logic.Net;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    /// <summary>
    /// Class represents the ComputeApproximation page which can be set to the Wizard
    /// </summary>
    internal partial class ComputeApproximation : SurveyWizardBasePage
    {

        /// <summary>
        /// Creates a new ComputeApproximate page
        /// </summary>
        public ComputeApproximation()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Resets the warning section, because ChangeInformationVisibility refuses to touch the
        /// information box while the warning is visible.
        /// </summary>
        protected override void OnBeforeTask()
        {
            HideWarningGroupBox();
        }

        protected override void ChangeInformationVisibility(Visibility visibility)
        {
            // The information box changes only while no warning is shown, so a visible warning
            // keeps it hidden. The first check skips assignments that would change nothing.
            if ((this.GroupBoxInformation.Visibility != visibility) && (this.warningSection.Visibility != Visibility.Visible))
            {
                this.GroupBoxInformation.Visibility = visibility;
            }
        }

        /// <summary>
        /// Retusns the calculation step for this page
        /// </summary>
        /// <returns></returns>
        protected override CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.ComputeApproximation;
        }

        public override void InitSurveyUI()
        {
            // Unlike the other pages shown, this one enables the finish button and then refreshes
            // navigation.
            EnableFinishButton();
            UpdateNavigation();
        }

        protected override void UpdateNavigation()
        {
            // Navigation links are refreshed and Next is focused only when the project is at this
            // page's own step. If the project is at ComputePlaneCoordinates instead, the links
            // after this page are disabled. Any other step leaves navigation untouched.
            if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == GetCalculationStep())
            {
                this.SurveyApplication.UpdateNavigationLinks();

                if (this.SurveyApplication.DataObject.WizardControl.NextButton != null)
                {
                    this.SurveyApplication.DataObject.WizardControl.NextButton.Focus();
                }
            }
            else if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep == CalculationSteps.ComputePlaneCoordinates)
            {
                Controller.DisableFollowingNavigationLinks();
            }
        }

        protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
            base.OnTaskBtnClicked(sender, e);

            SurveyApplication app = WeakSingleton<SurveyApplication>.Instance;
            // Captured before the dialog runs, so the catch below can check the project's Changed
            // flag.
            SurveyCalculationProject calcProject = app.DataObject.Cache.SurveyCalculationProject;

            BackgroundJob<object> job = new BackgroundJob<object>(this.WorkerThread_ButtonCalculateApproxCoord);
            StatusForm<object> statusForm2 = StatusForm<object>.CreateContinuousForm(job);
            statusForm2.CancelButtonEnabled = true;
            // Cancel aborts the worker thread, and the worker's catch turns that abort into the
            // WizardStepAbortException checked below.
            statusForm2.AbortThreadOnCancel = true;
            // The order must match the indices the worker reads: document at 0, project at 1.
            statusForm2.Parameters = new object[] { app.Document, app.DataObject.Cache.SurveyCalculationProject };
            try
            {
                statusForm2.ShowDialog();
            }
            catch (StatusFormException sfe)
            {
                if (sfe.InnerException != null && sfe.InnerException is WizardStepAbortException)
                {
                    return;
                }

                // Data errors become a warning only while the project's Changed flag is false.
                // With Changed true, or with any other inner exception, the StatusFormException
                // propagates unchanged.
                if (sfe.InnerException != null && sfe.InnerException is SurveyDataException && !calcProject.Changed)
                {
                    ShowWarningGroupBox();
                    this.SurveyApplication.WizardController.FinishRunMode = false;
                    ILog log = LogManager.GetLogger(typeof(ComputeApproximation));
                    log.Warn(String.Format(Properties.Resources.LogCalculateApproximateCoordinatesFailed, calcProject.Name, calcProject.FID), sfe.InnerException);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Uses Hidden rather than Collapsed for the information box, so it keeps its layout space
        /// while the warning is shown.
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
        /// A section that is already Collapsed is left as it is. Otherwise it becomes Hidden and
        /// keeps its layout space reserved.
        /// </summary>
        private void HideWarningGroupBox()
        {
            if (this.warningSection.Visibility != Visibility.Collapsed)
            {
                this.warningSection.Visibility = Visibility.Hidden;
            }
        }


        private void WorkerThread_ButtonCalculateApproxCoord(IStatusDisplay progressForm, params object[] parameters)
        {
            // The entries are cast with "as", so a missing or mistyped entry gives null here
            // rather than failing at the cast.
            Document doc = parameters[0] as Document;
            SurveyCalculationProject calcProject = parameters[1] as SurveyCalculationProject;

            try
            {
                // The draw burst is disposed when the using block ends, including when
                // CalculateApproximate throws.
                using (MapDrawBurst mapDrawBurst = this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                {
                    progressForm.Status = Properties.Resources.WaitForCalculatingApproximateCoordinates;

                    SurveyCalculation surveyCalc = new SurveyCalculation(calcProject, doc.Application.Documents);
                    surveyCalc.CalculateApproximate();
                }
            }
            catch (ThreadAbortException)
            {
                // Converts the abort caused by Cancel into the exception type the click handler
                // treats as a quiet stop.
                throw new WizardStepAbortException();
            }
        }



    }
}
