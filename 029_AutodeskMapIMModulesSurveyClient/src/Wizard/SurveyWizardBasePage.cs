using System;
using System.Collections.Generic;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Collections.ObjectModel;

using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.PlugInCaller;

using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Extensions;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

using Autodesk.Map.IM.Forms.WpfControls.Wizard;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard
{
    using Exception = System.Exception;
    #region SurveyWizardBasePage

    /// <summary>
    /// Base class for all wizard pages.
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal abstract class SurveyWizardBasePage : Forms.WpfControls.Wizard.Pages.BasePage
    {
        #region Members attributes and properties

        /// <summary>
        /// Indicates whether the semantic validation handler is attached to the
        /// PropertyChanged event of the calculation project.
        /// </summary>
        protected bool propertyChangedValidateSemanticHandlerExists = false;

        /// <summary>
        /// The calculation step of the concrete page.
        /// </summary>
        private CalculationSteps calculationStep;

        #endregion


        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        protected SurveyWizardBasePage()
        {
            // Keeps the page wide enough for the wizard layout; the focus handler runs once the
            // page is loaded so the task button exists to receive focus.
            MinWidth = 480;
            Loaded += new RoutedEventHandler(SurveyWizardBasePage_Loaded);
        }

        /// <summary>
        /// When the page layout is completed, change the keyboard focus to the task button
        /// </summary>
        /// <param name="sender">who fires the event</param>
        /// <param name="e">return value</param>
        private void SurveyWizardBasePage_Loaded(object sender, RoutedEventArgs e)
        {
            // An exception in a Loaded handler would escape into the dispatcher, so it is shown as
            // a dialog instead.
            try
            {
                SetTaskButtonFocus();
            }
            catch (Exception exp)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exp);
            }
        }
        #endregion

        #region IMessageView members

        /// <summary>
        /// Identifies the MessageList dependency property in XAML.
        /// </summary>
        public static readonly DependencyProperty MessageListProperty = DependencyProperty.Register("MessageList", typeof(ObservableCollection<SurveyMessage>), typeof(SurveyWizardBasePage));

        /// <summary>
        /// Message list.
        /// </summary>
        /// <returns>a collection of all messages</returns>
        protected SurveyMessages MessageList
        {
            // The property is write-only; the dependency property always holds a fresh
            // ObservableCollection copy, so later changes to the source SurveyMessages are not
            // reflected until the setter runs again.
            set
            {
                // using a List as parameter here gives a runtime error: XamlParseException
                var target = new ObservableCollection<SurveyMessage>();
                foreach (var message in value)
                {
                    target.Add(message);
                }
                SetValue(MessageListProperty, target);
            }
        }
        #endregion
        #region Protected members
        /// <summary>
        /// Returns the singleton instance of the SurveyApplication.
        /// </summary>
        protected virtual SurveyApplication SurveyApplication
        {
            get
            {
                // Each access goes through the weak singleton, so callers must not assume the same
                // instance across calls; UpdateUI still checks it for null.
                return WeakSingleton<SurveyApplication>.Instance;
            }
        }

        /// <summary>
        /// Convenience method for returning the next button
        /// </summary>
        protected Button NextButton
        {
            get
            {
                // Looks the button up by name on every access rather than caching it, so the
                // wizard control must already be created.
                Button button = SurveyApplication.DataObject.WizardControl.GetButton("NextButton");
                return button;
            }
        }

        /// <summary>
        /// Convenience method for returning the finish button
        /// </summary>
        protected Button FinishButton
        {
            get
            {
                Button button = SurveyApplication.DataObject.WizardControl.GetButton("FinishButton");
                return button;
            }
        }

        /// <summary>
        /// Holds the information if the user triggered the OnClick event or not.
        /// </summary>
        internal bool IsUserInteraction { get; set; }

        /// <summary>
        /// Changes the visibility of Information in the base page.
        /// </summary>
        /// <param name="visibility">The visibility.</param>
        protected abstract void ChangeInformationVisibility(Visibility visibility);

        /// <summary>
        /// Get the calculation step of the inherited page.
        /// </summary>
        /// <returns>The calculation step.</returns>
        protected abstract CalculationSteps GetCalculationStep();

        #endregion

        #region Public members

        /// <summary>
        /// Initializes the UI of the concrete page.
        /// </summary>
        public abstract void InitSurveyUI();

        /// <summary>
        /// Initialize UI.
        /// </summary>
        public sealed override void InitUI()
        {
            // Pending edits are saved before navigation links and the UI are rebuilt, so both
            // reflect the stored project.
            SurveyCalculationProject calcProject = SurveyApplication.DataObject.Cache.SurveyCalculationProject;
            // save the SurveyCalculationProject
            if (calcProject != null && calcProject.Changed)
            {
                try
                {
                    calcProject.Save();
                }
                catch (SurveyDataException exception)
                {
                    // A failed save is reported but does not stop initialization; the page still
                    // shows the unsaved, changed project.
                    ExceptionHandlingManager.ShowDataDialog(exception, Properties.Resources.ErrorCanNotSaveEditedCalculationProject);
                }
            }

            // Order matters: navigation is refreshed first, then the shared information and
            // messages, and only then the page's own UI, which may rely on both.
            SurveyApplication.UpdateNavigationLinks();
            UpdateUI();
            InitSurveyUI();
        }

        /// <summary>
        /// Getting ready for running the selected task.
        /// </summary>
        /// <param name="sender">The object that fires the event.</param>
        /// <param name="e">Return value.</param>
        protected override void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
            // The page hook runs before the base class starts the task, so subclasses can prepare
            // state the task reads.
            OnBeforeTask();
            base.OnTaskBtnClicked(sender, e);
            // if critical identical points window is opened, close it
            if (SurveyApplication != null && SurveyApplication.DataObject != null)
                SurveyApplication.DataObject.CloseCriticalIdenticalPointsWindow();
        }

        /// <summary>
        /// Updates the UI of the concrete pages.
        /// </summary>
        protected override void TaskBtnFinished()
        {
            // After a task the information panel and messages are refreshed before subclasses
            // update which pages can be reached.
            UpdateUI();
            UpdateNavigation();
        }

        protected void UpdateUI()
        {
            // Cached here so the comparison below uses the step of the concrete page.
            calculationStep = GetCalculationStep();

            // Without a calculation project there is nothing to report, so the information part is
            // hidden and the message list is left unchanged.
            if ((SurveyApplication == null) || (SurveyApplication.DataObject.Cache == null)
                || (SurveyApplication.DataObject.Cache.SurveyCalculationProject == null))
            {
                ChangeInformationVisibility(Visibility.Collapsed);
                return;
            }

            // CalculationSteps is compared by its order: information is shown once the project has
            // reached or passed this page's step, and focus moves on to Next.
            if (SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= calculationStep)
            {
                ChangeInformationVisibility(Visibility.Visible);
                SurveyApplication.DataObject.WizardControl.NextButton.Focus();
            }
            else
            {
                ChangeInformationVisibility(Visibility.Collapsed);
            }
            // Messages are refreshed in both branches, but only when a calculation project exists.
            MessageList = SurveyApplication.DataObject.Cache.SurveyCalculationProject.Messages;
        }
        
        /// <summary>
        /// Set the keyboard focus to the task button
        /// </summary>
        private void SetTaskButtonFocus()
        {
            if (taskButton != null)
            {
                taskButton.Focus();
            }
        }

        /// <summary>
        /// Update the next pages available for navigation. Override in sub-class in required.
        /// </summary>
        protected virtual void UpdateNavigation()
        {

        }

        /// <summary>
        /// Enables the Next button
        /// </summary>
        [Obsolete]
        protected void EnableNextButton()
        {
        }

        /// <summary>
        /// Disables the Next button
        /// </summary>
        [Obsolete]
        protected void DisableNextButton()
        {
        }

        /// <summary>
        /// Enables the Finish button
        /// </summary>
        protected void EnableFinishButton()
        {
            // Throws if the controller has no button with this name; the lookup uses Controller
            // rather than the FinishButton property.
            Button finishButton = base.Controller.GetButton("FinishButton");
            finishButton.IsEnabled = true;
        }

        /// <summary>
        /// Disables the Finish button
        /// </summary>
        protected void DisableFinishButton()
        {
            Button finishButton = base.Controller.GetButton("FinishButton");
            finishButton.IsEnabled = false;
        }

        /// <summary>
        /// Executed before the current task is executed.
        /// </summary>
        protected virtual void OnBeforeTask()
        {
        }
        #endregion
    }
    #endregion
}
