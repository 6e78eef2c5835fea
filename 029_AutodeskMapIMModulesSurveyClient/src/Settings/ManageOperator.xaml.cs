/*
 * Code-behind for a window that lists survey operators in a combo box and lets the user create,
 * edit, delete and save them through routed commands. The list is a ListCollectionView over
 * SurveyApplication.DataObject.SurveyOperatorsLazy, and the selected item is held in
 * surveyOperator, which drives the shortcut and remark text boxes and enables edit and delete.
 * Before the selection changes, before the create dialog opens and when the window closes,
 * OperatorModifiedStatus asks whether to save pending changes to the current operator, then saves
 * every operator or resets that one. Two flags suppress this prompt while create or delete
 * rebuilds the list and selection in code.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;

using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
    ///<summary>
    /// Interaction logic for ManageOperator.xaml
    ///</summary>
    [Obfuscation(Exclude = true)]
    internal partial class ManageOperator
    {
        #region Fields
        //commands
        private static readonly RoutedCommand openCreateOperatorCommand = new RoutedCommand("OpenCreateOperatorCommand", typeof(ManageOperator));
        /// <summary>
        /// Routed commands are static and identified by name plus owner type, and each is exposed
        /// through a public static property below.
        /// </summary>
        private static readonly RoutedCommand editOperatorCommand = new RoutedCommand("EditOperatorCommand", typeof(ManageOperator));
        private static readonly RoutedCommand deleteOperatorCommand = new RoutedCommand("DeleteOperatorCommand", typeof(ManageOperator));
        private static readonly RoutedCommand saveOperatorSettingsCommand = new RoutedCommand("SaveOperatorSettingsCommand", typeof(ManageOperator));
        private static readonly RoutedCommand closeManageOperatorCommand = new RoutedCommand("CloseManageOperatorCommand", typeof(ManageOperator));

        /// <summary>
        /// Set once from the constructor argument and applied as the selection only when the window
        /// has loaded.
        /// </summary>
        private readonly SurveyOperator preselectedOperator; //Survey operator preselected
        /// <summary>
        /// Current selection, or null when nothing is selected; edit and delete are disabled while
        /// it is null.
        /// </summary>
        private SurveyOperator surveyOperator; 
        /// <summary>
        /// These flags are true only while delete or create changes the list in code, so the
        /// selection-changed handler skips the save prompt.
        /// </summary>
        private bool operatorCurrentlyDeleting; //boolean for deleting
        private bool operatorCurrentlyCreating; //boolean for creating
        #endregion

        #region Constructor
        /// <summary>
        /// Manage operator constructor
        /// </summary>
        public ManageOperator(SurveyOperator surveyOperator)
        {
            this.InitializeComponent();
            Icon = SurveyApplication.SurveyIcon;

            this.preselectedOperator = surveyOperator;

            // The list is loaded before Loaded fires so the combo box already holds the operators
            // when the preselection is applied.
            LoadOperatorData();

            Loaded += OnManageOperatorLoaded;
        }
        #endregion
        
        #region Props and Funcs

        private SurveyApplication SurveyApplication
        {
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }

        //Tells whether the current operator has been modified or not
        private bool OperatorModified
        {
            // Reads the operator's Changed flag; every caller checks surveyOperator for null
            // first.
            get { return surveyOperator.Changed; }
        }

        // Loads the survey operator data into the window
        private void LoadOperatorData()
        {
            // A fresh view is built on every call, so create and delete call this again to show
            // the changed list.
            OperatorCollection.Collection = new ListCollectionView(SurveyApplication.DataObject.SurveyOperatorsLazy);
        }

        // Asks whether to save operator modification or not then saving
        private void OperatorModifiedStatus()
        {
            if (OperatorModified)
            {
                // Yes saves every pending change in the operator list, not just this operator; No
                // discards only this operator's changes through Reset.
                if (MessageBox.Show(
                        string.Format(Properties.Resources.SavingCurrentOperatorChanges, surveyOperator.Name),
                        Properties.Resources.SavingCurrentOperatorChangesTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    SaveOperators();
                }
                else
                    surveyOperator.Reset();
            }
        }

        // Saves all pending operator updates performed
        private void SaveOperators()
        {
            if (this.SurveyApplication.DataObject.SurveyOperatorsLazy != null)
            {
                try
                {
                    // The save runs inside the draw burst from InitiateDrawBurst, which is
                    // disposed as soon as the transaction returns.
                    using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                        this.SurveyApplication.DataObject.SurveyOperatorsLazy.SaveInTransaction();
                }
                catch (SurveyDataException ex)
                {
                    // Only SurveyDataException is handled here, with a data dialog; any other
                    // exception reaches the calling command's general handler.
                    ExceptionHandlingManager.ShowDataDialog(ex, Properties.Resources.ErrorUnsuitableDataCanNotSaveThem);
                }
            }
        }

        #endregion

        #region Create Operator Command
        //--------------------------------
        // Create Operator Command 
        //--------------------------------
        /// <summary>
        /// Open create operator window command
        /// </summary>
        public static RoutedCommand OpenCreateOperatorCommand
        {
            get { return openCreateOperatorCommand; }
        }
        /// <summary>
        /// on open create operator window
        /// </summary>
        private void OnOpenCreateOperator(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                if (surveyOperator != null)
                {
                    // Pending changes to the current operator are settled before the create dialog
                    // takes focus.
                    OperatorModifiedStatus();
                }
                var dlg = new CreateOperator { Owner = this };

                dlg.ShowDialog();

                // A null SurveyOperator after the modal dialog closes means no operator was
                // created, so the list stays untouched.
                if (dlg.SurveyOperator != null)
                {
                    operatorCurrentlyCreating = true;
                    // The new operator is added to the list here but not saved; it is written by a
                    // later save command or the save prompt.
                    SurveyApplication.DataObject.SurveyOperatorsLazy.Add(dlg.SurveyOperator);
                    LoadOperatorData();
                    // Selecting the new operator right after the reload makes it current, with the
                    // creating flag still set so no save prompt appears.
                    ComboBoxSelectOperator.SelectedItem = dlg.SurveyOperator;
                    operatorCurrentlyCreating = false;
                }
            }
            catch (Exception ex)
            {

                ExceptionHandlingManager.ShowExceptionDialog(ex);

            }
        }
        #endregion

        #region Edit Operator Command
        //--------------------------------
        // Edit Operator Command 
        //--------------------------------
        /// <summary>
        /// Edit operator command
        /// </summary>
        public static RoutedCommand EditOperatorCommand
        {
            get { return editOperatorCommand; }
        }
        /// <summary>
        /// On edit operator command
        /// </summary>
        private void OnEditOperatorCommand(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // The edit dialog gets the current operator itself, so changes made there mark it
                // as modified for the later save prompt.
                var dlg = new EditOperator(surveyOperator) { Owner = this };
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {

                ExceptionHandlingManager.ShowExceptionDialog(ex);

            }
        }

        /// <summary>
        /// determines whether editing is possible
        /// </summary>
        private void OnEditOperatorCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (surveyOperator != null);
        }

        #endregion
        
        #region Delete Operator Command
        //--------------------------------
        // Delete Operator Command 
        //--------------------------------
        /// <summary>
        /// Delete operator command
        /// </summary>
        public static RoutedCommand DeleteOperatorCommand
        {
            get { return deleteOperatorCommand; }
        }
        
        /// <summary>
        /// on delete operator command
        /// </summary>
        private void OnDeleteOperatorCommand(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // An operator that IsUsed reports as in use is never removed; the user only gets a
                // notice.
                if (surveyOperator.IsUsed)
                {
                    MessageBox.Show(Properties.Resources.OperatorCannotBeDeleted, Properties.Resources.DeleteOperatorWindowTitle,
                                    MessageBoxButton.OK);
                    return;
                }

                if (
                    MessageBox.Show(string.Format(Properties.Resources.DeleteCurrentOperator, surveyOperator.Name),
                                    Properties.Resources.DeleteOperatorWindowTitle, MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {
                    // Unlike creation, a confirmed deletion is removed, the list reloaded and the
                    // change saved immediately, with the deleting flag blocking the prompt for the
                    // removed operator.
                    operatorCurrentlyDeleting = true;
                    SurveyApplication.DataObject.SurveyOperatorsLazy.Remove(surveyOperator);
                    LoadOperatorData();
                    SaveOperators();
                    operatorCurrentlyDeleting = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// determines whether deletion is possible
        /// </summary>
        private void OnDeleteOperatorCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (null != surveyOperator);
        }
        #endregion

        #region Save manage operator Command
        //--------------------------------
        // Save Manage Operator Command 
        //--------------------------------
        /// <summary>
        /// Save Manage Operator Command
        /// </summary>
        public static RoutedCommand SaveOperatorSettingsCommand
        {
            get { return saveOperatorSettingsCommand; }
        }

        /// <summary>
        /// on save operator command
        /// </summary>
        private void OnSaveOperatorSettings(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                SaveOperators();
            }
            catch (Exception ex)
            {

                ExceptionHandlingManager.ShowExceptionDialog(ex);

            }
        }
        #endregion

        #region Close Manage Operator Command
        //--------------------------------
        // Close Manage Operator Command 
        //--------------------------------
        /// <summary>
        /// Close Manage Operator Command
        /// </summary>
        public static RoutedCommand CloseManageOperatorCommand
        {
            get { return closeManageOperatorCommand; }
        }
        
        /// <summary>
        /// on close operator window command 
        /// </summary>
        private void OnCloseManageOperator(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Close goes through OnClosing, which gives the user a last chance to save.
                Close();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        //--------------------------------
        // Help Manage Operator Command 
        //--------------------------------
        private void OnHelpManageOperator(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyOperatorManager);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        //--------------------------------
        // On OperatorManageLoadEd 
        //--------------------------------
        private void OnManageOperatorLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A preselected operator always wins; otherwise, with exactly two items, index 1
                // is selected, and with any other count nothing is selected.
                if (preselectedOperator != null)
                {
                    ComboBoxSelectOperator.SelectedItem = preselectedOperator;
                }
                else if (ComboBoxSelectOperator.Items.Count == 2)
                {
                    ComboBoxSelectOperator.SelectedIndex = 1;
                }
            }
            catch (Exception ex)
            {

                ExceptionHandlingManager.ShowExceptionDialog(ex);

            }
        }

        // Check if anything needs to be saved before closing the window
        protected override void OnClosing(CancelEventArgs e)
        {
            // The prompt runs after the base handler and never sets Cancel, so the window closes
            // whatever the user answers.
            base.OnClosing(e);

            if (surveyOperator != null)
            {
               OperatorModifiedStatus();
            }
        }

        private void OnComboBoxSelectOperatorSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // The prompt applies to the operator being left, before surveyOperator is replaced
                // below.
                if (surveyOperator != null && !operatorCurrentlyDeleting && !operatorCurrentlyCreating)
                {
                    OperatorModifiedStatus();
                }

                // A selection that is not a SurveyOperator leaves surveyOperator null, which
                // disables both text boxes and the edit and delete commands.
                this.surveyOperator = ComboBoxSelectOperator.SelectedItem as SurveyOperator;

                // The null checks cover calls made before InitializeComponent has created the text
                // boxes.
                if (TextBoxShortCut != null)
                {
                    TextBoxShortCut.DataContext = surveyOperator;
                    TextBoxShortCut.IsEnabled = !(null == surveyOperator);
                }
                if (TextBoxRemark != null)
                {
                    TextBoxRemark.DataContext = surveyOperator;
                    TextBoxRemark.IsEnabled = !(null == surveyOperator);
                }
            }
            catch (Exception ex)
            {

                ExceptionHandlingManager.ShowExceptionDialog(ex);

            }
        }

        #endregion
    }

}
