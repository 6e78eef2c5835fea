/*
 * Edits the name and description of an existing field code list supplied by the caller. The
 * constructor copies the list's values into a FieldCodeLayer that the layout binds to, so typing
 * changes only the layer. Save runs the mediator's validation and, only when it passes, writes
 * both values back into the same list object and closes. Cancel closes without writing, so the
 * list keeps its original values. Handler exceptions go to the shared exception dialog.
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
    /// Interaction logic for EditFieldCodeList.xaml
    /// </summary>
    internal partial class EditFieldCodeList
    {

        #region constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public EditFieldCodeList(SurveyFieldCodeList surveyFieldCodeList)
        {
            InitializeComponent();
            this.Icon = SurveyApplication.SurveyIcon;

            // Must be assigned before InitializeFieldCodeLayer runs, because that method reads
            // this field.
            this.surveyFieldCodeList = surveyFieldCodeList;

            // The layer is filled before it becomes the DataContext, so the controls open showing
            // the list's current name and description.
            fieldCodeLayer = new FieldCodeLayer();
            InitializeFieldCodeLayer();

            FieldCodeListNameTextBox.Focus();
            LayoutRoot.DataContext = fieldCodeLayer;

        }

        #endregion

        #region member variables

        /// <summary>
        /// The caller's own object, which Save modifies in place. No copy is returned.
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

        #endregion

        #region element initialization methods

        /// <summary>
        /// Initializes the various elements of the FieldCodeLayer
        /// </summary>
        private void InitializeFieldCodeLayer()
        {
            // With a null list the layer keeps its default values, and the dialog opens empty.
            if ((fieldCodeLayer != null) && (surveyFieldCodeList != null))
            {
                fieldCodeLayer.Name = surveyFieldCodeList.Name;
                fieldCodeLayer.Description = surveyFieldCodeList.Description;
            }
        }

        #endregion

        #region methods 

        /// <summary>
        /// Saves the field code settings in the SurveyFieldCodeList
        /// </summary>
        private void SaveFieldCodeSettingsInSurveyFieldCodeList()
        {
            // Writes only when both objects exist. A null list passed to the constructor makes
            // Save close without changing anything.
            if ((fieldCodeLayer != null) && (surveyFieldCodeList != null))
            {
                surveyFieldCodeList.Name = fieldCodeLayer.Name;
                surveyFieldCodeList.Description = fieldCodeLayer.Description;
            }
        }
        #endregion

        #region event handles

        #region commands event handles

        /// <summary>
        /// Handles the OnSaveClicked event
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The System.Windows.RoutedEventArgs</param>
        private void OnSaveClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // If validation fails the dialog stays open and the list is left untouched.
                if (EditFieldCodeListMediator.ValidateObservedControls())
                {
                    SaveFieldCodeSettingsInSurveyFieldCodeList();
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
        /// <param name="e">The System.Windows.RoutedEventArgs</param>
        private void OnCancelClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Closing without writing back discards everything typed, because only the layer
                // held the edits.
                Close();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        #endregion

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
                // Opens the edit-field-code-list help topic through the host application.
                this.SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyEditFieldCodeList);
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
