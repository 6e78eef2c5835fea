/*
 * Collects a name and description for a new field code list in a FieldCodeLayer bound to the
 * dialog's layout. Create runs the mediator's validation first. Only when it passes does the
 * dialog create a SurveyFieldCodeList on the survey connection, copy the name and description into
 * it, and close. The caller reads SurveyFieldCodeList after the dialog closes, and it stays null
 * if the dialog was cancelled or closed any other way. Handler exceptions go to the shared
 * exception dialog.
 */
using System;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for CreateFieldCodeList.xaml
    /// </summary>
    internal partial class CreateFieldCodeList
    {

        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public CreateFieldCodeList()
        {
            InitializeComponent();
            this.Icon = SurveyApplication.SurveyIcon;
            // The layer must exist before it becomes the binding source below, so typed values
            // have somewhere to land.
            fieldCodeLayer = new FieldCodeLayer();

            FieldCodeListNameTextBox.Focus();
            LayoutRoot.DataContext = fieldCodeLayer;
        }

        #endregion
        #region member variables

        /// <summary>
        /// Null until Create succeeds. It is the only result this dialog hands back.
        /// </summary>
        private SurveyFieldCodeList surveyFieldCodeList;
        private FieldCodeLayer fieldCodeLayer;
        #endregion     

        #region properties

        /// <summary>
        /// Gets the Survey Application instance
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }

        /// <summary>
        /// Gets the survey field code list
        /// </summary>
        internal SurveyFieldCodeList SurveyFieldCodeList
        {
            // A null value tells the caller no list was created.
            get { return surveyFieldCodeList; }
        }
        #endregion

        #region methods

        /// <summary>
        /// Creates a new survey field code list
        /// </summary>
        private void CreateNewSurveyFieldCodeList()
        {
            // Created only after validation has passed, so an invalid or cancelled dialog never
            // produces a list object.
            surveyFieldCodeList = SurveyFieldCodeList.Create(this.SurveyApplication.DataObject.TBConnection);
            // Values are copied from the bound layer at creation time. Later edits in the dialog
            // are not possible because it closes immediately afterwards.
            surveyFieldCodeList.Name = fieldCodeLayer.Name;
            surveyFieldCodeList.Description = fieldCodeLayer.Description;
        }

        #endregion

        #region event handles

        /// <summary>
        /// Handles the OnCreateClicked event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The RoutedEventArgs</param>
        private void OnCreateClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // If validation fails the dialog stays open and nothing is created.
                if (CreateFieldCodeListMediator.ValidateObservedControls())
                {
                    CreateNewSurveyFieldCodeList();
                    Close();
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Handles the OnCancelClicked event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The RoutedEventArgs</param>
        private void OnCancelClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Dropping the layer leaves surveyFieldCodeList null, which the caller sees as no
                // result.
                fieldCodeLayer = null;
                Close();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #region help event handles

        /// <summary>
        /// Handles the OnHelpClicked event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="args">The commandargs</param>
        private void OnHelpClicked(object sender, System.Windows.RoutedEventArgs args)
        {
            try
            {
                // Opens the create-field-code-list help topic through the host application.
                this.SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyCreateFieldCodeList);
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }
        #endregion

        #endregion
    }
}
