using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Forms.WpfControls.AutoCadStyleDataGrid.ColumnDefinitions;
using Autodesk.Map.IM.Forms.WpfControls.Validation;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;

namespace Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for New Survey Project Dialog.
    /// </summary>
    internal partial class CreateProject : Window
    {
        /// <summary>
        /// Created in the constructor, so an exception there escapes to whoever opens the dialog
        /// instead of being shown in a dialog.
        /// </summary>
        private SurveyProject newProject;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateProject()
        {
            InitializeComponent();

            // Set the Dialog Icon
            Icon = SurveyApplication.SurveyIcon;

            this.TextBoxProjectName.Focus();

            SurveyApplication app = SurveyApplication.Instance;

            // The new project exists only in memory until Create adds it to the cache and saves
            // it; Cancel just drops it.
            newProject = SurveyProject.Create(app.DataObject.TBConnection);

            this.DataContext = newProject;
        }

        #region EventHandlers

        /// <summary>
        /// Event Handler for the Create button.
        /// </summary>
        /// <param name="sender">The object throwing the event.</param>
        /// <param name="args">The arguments for the event.</param>
        private void OnCreate(object sender, RoutedEventArgs args)
        {
            try
            {
                // Only an explicit true from the nullable result counts as valid; otherwise the
                // dialog stays open.
                if (valRuleMediator.ValidateObservedControls() == true)
                {
                    SurveyApplication app = SurveyApplication.Instance;
                    
                    try
                    {
                        using (app.DataObject.SurveyHelper.InitiateDrawBurst())
                        {
                            app.DataObject.Cache.SurveyProjects.Add(newProject);

                            // Adding to the cache list must precede the save, which writes the
                            // list's pending changes in one transaction.
                            app.DataObject.Cache.SurveyProjects.SaveInTransaction();

                            // Made current only when the save did not throw.
                            app.DataObject.Cache.SurveyProject = newProject;
                        }
                    }
                    catch (SurveyDataException ex)
                    {
                        // After a data error the dialog still closes, so the entered name is lost.
                        ExceptionHandlingManager.ShowDataDialog(ex, Properties.Resources.ErrorCanNotSaveCreatedProject);
                    }

                    Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Event Handler for the Cancel button.
        /// </summary>
        /// <param name="sender">The object throwing the event.</param>
        /// <param name="args">The arguments for the event.</param>
        private void OnCancel(object sender, RoutedEventArgs args)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Event Handler for the Help button.
        /// </summary>
        /// <param name="sender">The object throwing the event.</param>
        /// <param name="args">The arguments for the event.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                SurveyApplication.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyCreateProject);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        #endregion
    }
}
