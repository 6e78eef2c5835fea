/*
 * The wizard's opening page, where a project group, a project and a calculation project are picked
 * with three combo boxes. Each level has its own button, which carries the matching ModelType. The
 * selection handlers are attached on Loaded and detached on Unloaded, so they act only while the
 * page is loaded. When the next level is not yet in the cache, they move keyboard focus down to
 * that level's combo box. Handler errors are shown through ExceptionHandlingManager rather than
 * thrown. The page always reports itself complete and keeps Finish disabled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using System.Windows.Controls.Primitives;
using Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    /// <summary>
    /// Class represents the open page by creating, opening or loading a project. The page allows navigation to other wizard pages 
    /// and can be set to a wizard.
    /// </summary>
    internal partial class Open : SurveyWizardBasePage
    {
        #region Constructor

        /// <summary>
        /// Creates a new Open page
        /// </summary>
        public Open() : base()
        {
            // Must run first, because it creates the named buttons and combo boxes used below.
            InitializeComponent();

            //Init Comboboxes for later usage
            projectGroupBtn.CommandParameter = SurveyApplication.ModelType.ProjectGroup;
            // Like the project group button above, each button gets its level's ModelType as
            // CommandParameter, so a command bound to it receives the level that was clicked.
            projectBtn.CommandParameter = SurveyApplication.ModelType.Project;
            calculationProjectBtn.CommandParameter = SurveyApplication.ModelType.CalculationProject;

            // Subscribing in Loaded and removing in Unloaded keeps a page that is loaded again
            // from collecting duplicate SelectionChanged handlers.
            this.Loaded += new RoutedEventHandler(this.OnLoaded);
            this.Unloaded += new RoutedEventHandler(this.OnUnloaded);
        }

        #endregion

        #region Personal Event Methods

        /// <summary>
        /// Handles creation of event handlers (For UI to react on changes by comboboxes)
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                projectGroupCBox.SelectionChanged += new SelectionChangedEventHandler(this.OnProjectGroupSelectionChanged);
                projectCBox.SelectionChanged += new SelectionChangedEventHandler(this.OnProjectSelectionChanged);
                calculationProjectCBox.SelectionChanged += new SelectionChangedEventHandler(this.OnCalculationProjectSelectionChanged);
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Handles unloading of event handlers
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removal works with new delegate instances, because delegates compare equal by
                // target and method.
                projectGroupCBox.SelectionChanged -= new SelectionChangedEventHandler(this.OnProjectGroupSelectionChanged);
                projectCBox.SelectionChanged -= new SelectionChangedEventHandler(this.OnProjectSelectionChanged);
                calculationProjectCBox.SelectionChanged -= new SelectionChangedEventHandler(this.OnCalculationProjectSelectionChanged);
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnProjectGroupSelectionChanged(object sender, RoutedEventArgs args)
        {
            try
            {
                // For example, choosing a group while no project is cached moves focus to the
                // project box. Once a project is cached, focus stays where it is.
                if ((this.SurveyApplication.DataObject.Cache.SurveyProject == null))
                {
                    projectCBox.Focus();
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnProjectSelectionChanged(object sender, RoutedEventArgs args)
        {
            try
            {
                // Same step one level down: focus moves to the calculation project box only while
                // no calculation project is cached.
                if ((this.SurveyApplication.DataObject.Cache.SurveyCalculationProject == null))
                {
                    calculationProjectCBox.Focus();
                }
            }
            catch (System.Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Subscribed like the other two handlers, but a calculation project selection has no
        /// follow-up step.
        /// </summary>
        private void OnCalculationProjectSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        #endregion

        #region Personal Protected Methods

        protected override void ChangeInformationVisibility(Visibility visibility)
        {
            //no Information for this task
        }

        protected override Autodesk.Map.IM.Modules.Survey.API.DataLayer.CalculationSteps GetCalculationStep()
        {
            return CalculationSteps.Open;
        }

        public override void InitSurveyUI()
        {
            DisableFinishButton();
        }

        /// <summary>
        /// Reports complete whatever is selected in the combo boxes.
        /// </summary>
        public override bool IsPageComplete()
        {
            return true;
        }

        #endregion
    }

}
