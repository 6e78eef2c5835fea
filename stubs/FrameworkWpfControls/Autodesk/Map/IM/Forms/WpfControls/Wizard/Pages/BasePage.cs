// Stand-in for the framework's wizard page: a page with one task, run by its task button.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Autodesk.Map.IM.Forms.WpfControls.Wizard.Pages
{
    public abstract class BasePage : Page
    {
        public static readonly RoutedCommand StartTaskCommand = new RoutedCommand("StartTaskCommand", typeof(BasePage));

        protected Button taskButton;

        protected BasePage()
        {
            taskButton = new Button { Content = "Start", Command = StartTaskCommand, CommandTarget = this, MinWidth = 75, Margin = new Thickness(3) };
            CommandBindings.Add(new CommandBinding(StartTaskCommand, OnStartTask, OnCanStartTask));
        }

        /// <summary>The controller of the wizard that shows the page.</summary>
        public DefaultWizardController Controller { get; internal set; }

        internal Button TaskButton
        {
            get { return taskButton; }
        }

        private void OnStartTask(object sender, ExecutedRoutedEventArgs e)
        {
            OnTaskBtnClicked(sender, e);
            TaskBtnFinished();
            Controller?.WizardControl?.NavigationPanel.ForceCanNavigateRequery();
        }

        private void OnCanStartTask(object sender, CanExecuteRoutedEventArgs e)
        {
            IList<string> errors = new List<string>();
            IList<string> warnings = new List<string>();
            OnValidateSemanticalErrorsAndWarnings(ref errors, ref warnings);
            e.CanExecute = CanExecute() && (errors == null || errors.Count == 0);
        }

        /// <summary>Shows the page's errors and warnings; false when there are errors and the wizard stays on the page.</summary>
        internal bool Validate()
        {
            IList<string> errors = new List<string>();
            IList<string> warnings = new List<string>();
            OnValidateSemanticalErrorsAndWarnings(ref errors, ref warnings);
            if (errors.Count + warnings.Count > 0)
                MessageBox.Show(Window.GetWindow(this), string.Join("\n", errors.Concat(warnings)));
            return errors.Count == 0;
        }

        /// <summary>Called when the page is shown.</summary>
        public virtual void InitUI()
        {
        }

        /// <summary>Called when the wizard leaves the page.</summary>
        public virtual void CleanUpUI()
        {
        }

        public virtual bool IsPageComplete()
        {
            return true;
        }

        protected virtual bool CanExecute()
        {
            return true;
        }

        protected virtual void OnTaskBtnClicked(object sender, RoutedEventArgs e)
        {
        }

        protected virtual void TaskBtnFinished()
        {
        }

        protected virtual void OnValidateSemanticalErrorsAndWarnings(ref IList<string> validationErrors, ref IList<string> validationWarnings)
        {
        }
    }
}
