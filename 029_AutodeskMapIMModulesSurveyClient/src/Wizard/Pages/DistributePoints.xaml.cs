/*
 * A wizard page that distributes points through a modal DistributeCoordinate dialog rather than a
 * background job, then shows the dialog's DistrInfo in the information box. The dialog keeps a
 * data error in its DataException property instead of throwing it, and the page rethrows it so
 * that it reaches the same handling as a thrown error. A SurveyDataException, whether thrown
 * directly or wrapped in a StatusFormException, becomes a warning and a log entry while the
 * project's Changed flag is false, and propagates otherwise. The information and warning sections
 * are switched so that one hides the other.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms.Report;
using log4net;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    /// <summary>
    /// Class represents the DistributePoints page which can be set to the Wizard
    /// </summary>
    internal partial class DistributePoints : SurveyWizardBasePage
    {
        /// <summary>
        /// Creates a new DistributePoints page
        /// </summary>
        public DistributePoints() 
            : base()
        {
            InitializeComponent();
            // The constructor reads the cached SurveyProject, so one must be in the cache when the
            // page is created, or this line throws.
            dialogContentSelector.SessionFID = this.SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeListFID;
            dialogContentSelector.TabItemIndex = 1;
        }


        protected override void OnBeforeTask()
        {
            HideWarningGroupBox();
        }

        /// <summary>
        /// Left empty, so the information box is controlled only by the show and hide helpers
        /// below, driven by the dialog's result.
        /// </summary>
        protected override void ChangeInformationVisibility(Visibility visibility)
        {
        }

        protected override CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.DistributePoints;
        }

        public override void InitSurveyUI()
        {
            DisableFinishButton();
        }




        protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
            Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs.DistributeCoordinate dlgDistributeCoordinates;
            bool diaResult;

            base.OnTaskBtnClicked(sender, e);

            try
            {
                dlgDistributeCoordinates = new Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs.DistributeCoordinate();
                dlgDistributeCoordinates.Owner = this.SurveyApplication;
                diaResult = dlgDistributeCoordinates.ShowDialog().Value;

                // A data error stored by the dialog is rethrown here. If it is a
                // SurveyDataException, it lands in the matching catch below.
                if (dlgDistributeCoordinates.DataException != null)
                {
                    throw dlgDistributeCoordinates.DataException;
                }

                // The binding is set before the visibility decision, so even a cancelled or failed
                // run leaves DistrInfo bound to the hidden box.
                GroupBoxInformation.DataContext = dlgDistributeCoordinates.DistrInfo;

                // The information box is hidden if the dialog returned false, reported HasError,
                // or produced no DistrInfo.
                if (!diaResult || dlgDistributeCoordinates.HasError ||
                    dlgDistributeCoordinates.DistrInfo == null)
                {
                    HideInformationGroupBox();
                }
                else
                {
                    ShowInformationGroupBox();
                    // The message depends on the counts. For example, 0 inserted and 0 updated
                    // gives the "no points" text, while 3 inserted and 0 updated gives the
                    // "distributed" text.
                    if (dlgDistributeCoordinates.DistrInfo.PointInsert == 0 &&
                        dlgDistributeCoordinates.DistrInfo.PointUpdate == 0)
                    {
                        InformationTextBlock.Text = Properties.Resources.NoPointsHaveBeenDistributed;
                    }
                    else
                    {
                        InformationTextBlock.Text = Properties.Resources.PointsHaveBeenDistributed;
                    }
                }

                // Reached after every outcome that does not throw, including a cancelled dialog.
                this.SurveyApplication.DataObject.WizardControl.NextButton.Focus();
            }
            catch (SurveyDataException surveyException)
            {
                SurveyCalculationProject project = WeakSingleton<SurveyApplication>.Instance.DataObject.Cache.SurveyCalculationProject;

                // With the Changed flag set, the data error propagates to the caller instead of
                // being shown as a warning.
                if (project.Changed)
                {
                    throw;
                }
                else
                {
                    HandleDataException(surveyException);
                }
            }
            catch (StatusFormException sfe)
            {
                SurveyCalculationProject project = WeakSingleton<SurveyApplication>.Instance.DataObject.Cache.SurveyCalculationProject;

                // The same rule is applied to the inner exception of a StatusFormException. Any
                // other inner exception, or a changed project, rethrows the wrapper.
                if (sfe.InnerException != null && sfe.InnerException is SurveyDataException && !project.Changed)
                {
                    HandleDataException(sfe.InnerException as SurveyDataException);
                }
                else
                {
                    throw;
                }
            }
        }

        private void HandleDataException(SurveyDataException ex)
        {
            ShowWarningGroupBox();
            SurveyCalculationProject proj = WeakSingleton<SurveyApplication>.Instance.DataObject.Cache.SurveyCalculationProject;
            ILog log = LogManager.GetLogger(typeof(DistributePoints));
            // The log entry carries the SurveyDataException's inner exception, not the
            // SurveyDataException itself, so it can be null.
            log.Warn(String.Format(Properties.Resources.LogDistributePointsFailed, proj.Name, proj.FID), ex.InnerException);
        }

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

        private void HideWarningGroupBox()
        {
            if (this.warningSection.Visibility != Visibility.Collapsed)
            {
                this.warningSection.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Mirror of ShowWarningGroupBox: shows the information box and hides, but does not
        /// collapse, the warning.
        /// </summary>
        private void ShowInformationGroupBox()
        {
            if (this.GroupBoxInformation.Visibility != Visibility.Visible)
            {
                this.GroupBoxInformation.Visibility = Visibility.Visible;
            }

            if (this.warningSection.Visibility == Visibility.Visible)
            {
                this.warningSection.Visibility = Visibility.Hidden;
            }
        }

        private void HideInformationGroupBox()
        {
            // A Collapsed box stays collapsed. Any other state becomes Hidden.
            if (this.GroupBoxInformation.Visibility != Visibility.Collapsed)
            {
                this.GroupBoxInformation.Visibility = Visibility.Hidden;
            }
        }
    }
}
