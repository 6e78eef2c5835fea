using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;

using Autodesk.Map.IM.Forms.WpfControls.AutoCadStyleDataGrid.ColumnDefinitions;
using Autodesk.Map.IM.Forms.WpfControls.Validation;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for New Survey Project Group Dialog.
    /// </summary>
    internal partial class CreateProjectGroup : Window
    {
        /// <summary>
        /// Created in the constructor; a failure there is not caught by any handler in this class.
        /// </summary>
        private SurveyProjectGroup newGroup;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateProjectGroup()
        {
            InitializeComponent();

            // Set the Dialog Icon
            Icon = SurveyApplication.SurveyIcon;

            TextBoxProjectGroupName.Focus();

            SurveyApplication app = SurveyApplication.Instance;

            // Lives only in memory until Create saves it; closing the dialog any other way leaves
            // the database unchanged.
            newGroup = SurveyProjectGroup.Create(app.DataObject.TBConnection);

            this.DataContext = newGroup;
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
                // Only an explicit true passes; a false or null result keeps the dialog open.
                if (valRuleMediator.ValidateObservedControls() == true)
                {
                    SurveyApplication app = SurveyApplication.Instance;

                    try
                    {
                        using (app.DataObject.SurveyHelper.InitiateDrawBurst())
                        {
                            // The group must be in the cache list before SaveInTransaction, which
                            // writes that list's pending changes.
                            app.DataObject.Cache.SurveyProjectGroups.Add(newGroup);

                            app.DataObject.Cache.SurveyProjectGroups.SaveInTransaction();

                            // Set as current only after a successful save; a SurveyDataException
                            // skips this line.
                            app.DataObject.Cache.SurveyProjectGroup = newGroup;
                        }
                    }
                    catch (SurveyDataException ex)
                    {
                        // The dialog closes after this message too, so a failed group is not
                        // retried from here.
                        ExceptionHandlingManager.ShowDataDialog(ex, Properties.Resources.ErrorCanNotSaveCreatedProjectGroup);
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
                SurveyApplication.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyCreateProjectGroup);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        #endregion
    }
}
