using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.ComponentModel;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Geometry;
using Autodesk.Map.IM.Modules.Survey.API.Algorithms;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Forms.WpfControls.AutoCadStyleDataGrid.ColumnDefinitions;
using Autodesk.Map.IM.Forms.WpfControls.Validation;

namespace Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for New Survey Calculation Project Dialog.
    /// </summary>    
    internal partial class CreateCalculationProject : Window
    {
        /// <summary>
        /// Stays null if OnLoaded fails to create it; Create then passes null to the cache, and
        /// that exception is shown by the outer handler.
        /// </summary>
        private SurveyCalculationProject newCalculationProject;
       
        /// <summary>
        /// Constructor.
        /// </summary>
        public CreateCalculationProject()
        {
            InitializeComponent();

            // Set the Dialog Icon
            Icon = SurveyApplication.SurveyIcon;

            // Focus is requested before the window is shown; the name box is the only input, so
            // typing can start at once.
            this.TextBoxCalculationProjectName.Focus();

            this.Loaded += this.OnLoaded;
        }


        #region EventHandlers


        /// <summary>
        /// Event Handler for the Load event.
        /// </summary>
        /// <param name="sender">The object throwing the event.</param>
        /// <param name="e">The arguments for the event.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SurveyApplication app = SurveyApplication.Instance;

                // The new object is created only once the window has loaded, so a failure here is
                // reported in a dialog instead of escaping the constructor.
                newCalculationProject = SurveyCalculationProject.Create(app.DataObject.TBConnection);

                // The name box binds to Name on this object, updating on every keystroke, so the
                // object holds the typed name before Create is pressed.
                this.DataContext = newCalculationProject;
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }


        /// <summary>
        /// Event Handler for the Create button.
        /// </summary>
        /// <param name="sender">The object throwing the event.</param>
        /// <param name="args">The arguments for the event.</param>
        private void OnCreate(object sender, RoutedEventArgs args)
        {
            try
            {
                // Validation returns a nullable bool; only an explicit true proceeds, so an
                // invalid name leaves the dialog open for correction.
                if (valRuleMediator.ValidateObservedControls() == true)
                {
                    SurveyApplication app = SurveyApplication.Instance;
                    try
                    {
                        // The three steps run inside one draw burst, which is disposed even when
                        // the save throws.
                        using (app.DataObject.SurveyHelper.InitiateDrawBurst())
                        {                            
                            // Adding to the cache list comes first because SaveInTransaction
                            // writes the list's pending changes to the survey database.
                            app.DataObject.Cache.SurveyCalculationProjects.Add(newCalculationProject);

                            app.DataObject.Cache.SurveyCalculationProjects.SaveInTransaction();

                            // Becomes the current calculation project only after the save has
                            // returned without throwing.
                            app.DataObject.Cache.SurveyCalculationProject = newCalculationProject;

                        }
                    }
                    catch (SurveyDataException ex)
                    {
                        // A data error is reported here and the dialog still closes below, so the
                        // typed name is not kept for a retry.
                        ExceptionHandlingManager.ShowDataDialog(ex, Properties.Resources.ErrorCanNotSaveCreatedCalculationProject);
                    }

                    Close();
                }
            }
            catch (Exception ex)
            {
                // Any other error, including one from validation or Close, ends here and leaves
                // the window open.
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
                SurveyApplication.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyCreateCalculationProject);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        #endregion
    }
}
