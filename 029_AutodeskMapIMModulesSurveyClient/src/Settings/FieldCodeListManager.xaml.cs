/*
 * Provides a WPF dialog for choosing, creating, editing, deleting, importing and exporting field
 * code lists, and for adding or removing the calculation and distribution entries of the selected
 * list. The constructor builds a FieldCodeManageLayer over the application's TB connection and
 * binds its FieldCodeLists to the list combo box. Selecting an item in the combo box makes it the
 * layer's current list and rebinds the two Windows Forms data grids to that list's FieldCodes and
 * FieldCodeDistributions. Leaving the current list by switching, creating, importing, exporting or
 * closing first goes through FieldCodeListModifiedStatus, which commits pending grid edits and
 * then saves, removes or resets unsaved changes. Event handlers catch their exceptions and show
 * them in dialogs rather than letting them propagate to WPF.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.API.Util;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.SimpleLayer;
using static Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement.ManageProject;
using XmlFormats = Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources;
using System.IO;
using System.Windows.Controls;
using System.Xml;
using System.Xml.Schema;
using Microsoft.Win32;
using Autodesk.Map.IM.Forms.WpfControls.Validation;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.Client.DataGridControls;

namespace Autodesk.Map.IM.Modules.Survey.Client.Settings
{
    using Exception = System.Exception;
	/// <summary>
    /// Customizes the field code list.
    /// </summary>
    internal partial class FieldCodeListManager : Window
    {
        #region typedefs
        /// <summary>
        /// Survey exception that carries the ErrorLoadingFieldcodeData resource text and keeps the
        /// underlying failure as its inner exception.
        /// </summary>
        public class LoadFieldCodeException : SurveyException
        {
            /// <summary>
            /// Passes the fixed resource message and the caught exception to the SurveyException
            /// base, so the caller sees one message and keeps the original cause.
            /// </summary>
            public LoadFieldCodeException(System.Exception innerException)
                : base(XmlFormats.ErrorLoadingFieldcodeData, innerException)
            {
            }
        }

        /// <summary>
        /// Positions of the tabs in TabControlManageFieldCodeList. The add and remove handlers cast
        /// these members to int and compare them with SelectedIndex, so the member order must match
        /// the order of the tabs.
        /// </summary>
        internal enum ManageFieldCodeListTabs
        {
            /// <summary>
            /// Value 0: the tab holding the calculation grid, handled by AddFieldCodeCalculation
            /// and RemoveFieldCodeCalculation.
            /// </summary>
            TabItemCalculation,
            /// <summary>
            /// Value 1: the tab holding the distribution grid, handled by AddFieldCodeDistribution
            /// and RemoveFieldCodeDistribution.
            /// </summary>
            TabItemDistribution
        }
        #endregion

        #region member variables

        /// <summary>
        /// Optional preselection passed in by the caller; it may be null. When its SessionFID is
        /// above zero, the Loaded handler uses it to pick the list and the tab to show first.
        /// </summary>
        private DialogContentSelector dialogContentSelector;

        /// <summary>
        /// True only while RemoveFieldCodeList runs. Removing an item from the bound collection can
        /// change the combo box selection, and OnFieldCodeListChanged checks this flag so it does
        /// not run the save prompt for a list that is being deleted.
        /// </summary>
        private bool fieldCodeListCurrentlyDeleting = false;

        #endregion

        /// <summary>
        /// Access to field code list related data.
        /// </summary>
        private FieldCodeManageLayer fieldCodeManageLayer;

        #region Constructor
        /// <summary>
        /// InitializeComponent must run before LoadFieldCodeListData, because loading writes to
        /// fieldCodeListCollection, which the XAML declares. Any SelectionChanged raised during
        /// InitializeComponent still finds the layer null and is ignored.
        /// </summary>
        internal FieldCodeListManager(DialogContentSelector dialogContentSelector)
        {
            InitializeComponent();
            // Uses the shared survey icon for the window. This reads SurveyApplication, which may
            // be null at this point.
            this.Icon = SurveyApplication.SurveyIcon;

            // Kept until Loaded, where it is read once to set the initial list and tab.
            this.dialogContentSelector = dialogContentSelector;

            // Load data
            this.LoadFieldCodeListData();
            // Initial selection is deferred to Loaded so that it happens once the window and its
            // combo box items are in place.
            this.Loaded += OnFieldCodeListManagerLoaded;
        }
        #endregion

        #region Properties / Accessors

        /// <summary>
        /// Looks up the shared SurveyApplication through WeakSingleton on every access instead of
        /// caching it. It can be null, and LoadFieldCodeListData checks for that.
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }

        /// <summary>
        /// Unsaved-change state of the current list as reported by the layer. It is only meaningful
        /// after pending grid edits have been committed, which FieldCodeListModifiedStatus does
        /// before reading it.
        /// </summary>
        private bool FieldCodeListModified
        {
            get { return fieldCodeManageLayer.Modified; }
        }

        #endregion

        #region Private helper procedures

        /// <summary>
        /// Loads field code data and sets it to data sources.
        /// </summary>
        private void LoadFieldCodeListData()
        {
            // Without an application instance nothing is loaded and fieldCodeManageLayer stays
            // null. OnFieldCodeListChanged then returns early for every selection.
            if (SurveyApplication != null)
            {
                try
                {
                    // The layer owns the list collection, the current list and that list's codes
                    // and distributions. Every other method in this window reads or changes data
                    // through it.
                    fieldCodeManageLayer = new FieldCodeManageLayer(SurveyApplication.DataObject.TBConnection);

                    // Binding the layer's collection here means later Add and Remove calls on
                    // FieldCodeLists show up directly in the combo box.
                    fieldCodeListCollection.Collection = fieldCodeManageLayer.FieldCodeLists;
                }
                catch (Exception e)
                {
                    // Only exceptions that SurveyExceptionUtil classifies as data exceptions are
                    // wrapped. Anything else is rethrown unchanged with its stack trace intact.
                    if (!SurveyExceptionUtil.IsDataException(e))
                        throw;

                    // Thrown out of the constructor, so a data failure while loading prevents the
                    // window from being created at all.
                    throw new LoadFieldCodeListException(e);
                }
            }
        }

        /// <summary>
        /// Check if the current Fieldcodelist need saving and allows the user to save it to the database.
        /// </summary>
        private void FieldCodeListModifiedStatus()
        {
            // Commits any cell still being typed in either grid first. Without this step, a value
            // typed but not yet committed would be missed by the Modified check and by the save.
            EndEditOperationOnDataGridView(this.ManageFieldCodeListCalculation.dataGridManageFieldCodeListCalculation);
            EndEditOperationOnDataGridView(this.ManageFieldCodeListDistribution.dataGridManageFieldCodeListDistribution);

            // An unmodified list needs no prompt, so the method returns without showing anything.
            if (FieldCodeListModified)
            {
                // The prompt names the current list. Yes saves every list in the layer, not only
                // the current one.
                if (MessageBox.Show(string.Format(XmlFormats.SavingCurrentFieldCodeListChanges, fieldCodeManageLayer.FieldCodeList.Name), XmlFormats.SavingCurrentFieldCodeListChangesTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.SaveFieldCodeLists();
                }
                else
                {
                    // On No, a list that was never stored is removed from the collection and the
                    // collection is saved. This keeps an unsaved new list from staying in the
                    // combo box.
                    if (fieldCodeManageLayer.FieldCodeList.New)
                    {
                        this.RemoveFieldCodeList(fieldCodeManageLayer.FieldCodeList);
                    }
                    else
                    {
                        // On No, an already stored list discards its in-memory edits through Reset
                        // and stays in the collection.
                        fieldCodeManageLayer.FieldCodeList.Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Removes the specified fieldcodelist and saves the field code lists.
        /// </summary>
        /// <param name="surveyFieldCodeList"></param>
        private void RemoveFieldCodeList(SurveyFieldCodeList surveyFieldCodeList)
        {
            // The flag brackets both the removal and the save, so selection changes raised during
            // either one skip the save prompt.
            fieldCodeListCurrentlyDeleting = true;
            fieldCodeManageLayer.FieldCodeLists.Remove(surveyFieldCodeList);
            // The removal only reaches the database through this save. Until then, the list is
            // gone only from the in-memory collection.
            SaveFieldCodeLists();
            fieldCodeListCurrentlyDeleting = false;
        }

        private void SaveFieldCodeLists()
        {
            try
            {
                // The draw burst wraps the transactional save and is disposed when the using block
                // ends, whether or not the save succeeds.
                using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                {
                    // Writes all pending changes held by the layer in a single transaction.
                    fieldCodeManageLayer.SaveInTransaction();
                }
            }
            catch (SurveyDataException e)
            {
                // A data failure is shown with the ErrorUnsuitableDataCanNotSaveThem text and then
                // swallowed. Callers continue as if the method had returned normally.
                ExceptionHandlingManager.ShowDataDialog(e, XmlFormats.ErrorUnsuitableDataCanNotSaveThem);
            }
        }

        /// <summary>
        /// Commits the edit in progress of a hosted Windows Forms DataGridView. A null grid throws
        /// ArgumentNullException instead of being skipped.
        /// </summary>
        private void EndEditOperationOnDataGridView(System.Windows.Forms.DataGridView dataGridViewControl)
        {
            if (dataGridViewControl == null)
            {
                throw new ArgumentNullException("The DataGridView control cannot be null when trying to " +
                    "end the edit mode.");
            }

            // EndEdit is called only when a cell is actually in edit mode; otherwise the grid is
            // left untouched.
            if (dataGridViewControl.IsCurrentCellInEditMode)
            {
                dataGridViewControl.EndEdit();
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Event handler of the <see cref="FieldCodeListManager"/> Loaded event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="System.Windows.RoutedEventArgs"/> object that contains the event data.</param>
        private void OnFieldCodeListManagerLoaded(object sender, RoutedEventArgs e)
        {
            // Any failure during the initial selection is reported in a dialog, and the window
            // stays open.
            try
            {
                // Select Field code list and the current tab in case the data needing interactive input
                if (dialogContentSelector != null && dialogContentSelector.SessionFID > 0)
                {
                    // Selects the list whose value matches the FID. This raises
                    // OnFieldCodeListChanged, which binds the grids to that list.
                    FieldCodeListComboBox.SelectedValue = dialogContentSelector.SessionFID;
                    // Opens the tab the caller asked for, for example index 1 for the distribution
                    // tab.
                    this.TabControlManageFieldCodeList.SelectedIndex = dialogContentSelector.TabItemIndex;
                }
                else if (FieldCodeListComboBox.Items.Count == 2)
                {
                    FieldCodeListComboBox.SelectedIndex = 1;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }

        }

        /// <summary>
        /// Handler for the Selection Changed event on SelectedFieldCodeListComboBox
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event's arguments.</param>
        private void OnFieldCodeListChanged(object sender, SelectionChangedEventArgs args)
        {
            try
            {
                // The layer is null when the application was missing or when selection fires
                // during InitializeComponent. In either case there is nothing to bind yet.
                if (fieldCodeManageLayer == null)
                {
                    return;
                }

                // Not the initial selection
                if (fieldCodeManageLayer.FieldCodeList != null && !fieldCodeListCurrentlyDeleting)
                {
                    this.FieldCodeListModifiedStatus();
                }

                // The as cast yields null when the selection is cleared. In that case the current
                // list becomes null and the grids keep their previous data sources.
                fieldCodeManageLayer.FieldCodeList = FieldCodeListComboBox.SelectedItem as SurveyFieldCodeList;

                if (fieldCodeManageLayer.FieldCodeList != null)
                {
                    // Each grid is rebound only when the layer returns a collection for it. A null
                    // collection leaves that grid showing its previous data.
                    if (fieldCodeManageLayer.FieldCodes != null)
                    {
                        this.ManageFieldCodeListCalculation.dataGridManageFieldCodeListCalculation.DataSource =
                            fieldCodeManageLayer.FieldCodes;
                    }

                    if (fieldCodeManageLayer.FieldCodeDistributions != null)
                    {
                        this.ManageFieldCodeListDistribution.dataGridManageFieldCodeListDistribution.DataSource =
                            fieldCodeManageLayer.FieldCodeDistributions;
                    }

                    // Called only after both grids have been rebound to the newly selected list.
                    ManageFieldCodeListMediator.Mediate();
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Handler for the Click event on CreateNewFieldCodeListButton
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event's arguments.</param>
        private void OnCreateNewFieldCodeListClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The unsaved-change prompt for the current list runs before the create dialog
                // opens, so that choice is made while the old list is still current.
                if (fieldCodeManageLayer.FieldCodeList != null)
                {
                    this.FieldCodeListModifiedStatus();
                }

                // Setting Owner keeps the modal create dialog above this window.
                var createFieldCodeList = new CreateFieldCodeList { Owner = this };

                createFieldCodeList.ShowDialog();

                // Add to list
                if (createFieldCodeList.SurveyFieldCodeList != null)
                {
                    // The new list is only added to the bound collection here. It is stored later
                    // by a save, or removed if the user declines saving it.
                    fieldCodeManageLayer.FieldCodeLists.Add(createFieldCodeList.SurveyFieldCodeList);
                    // Selecting the new list by its FID makes it the current list through
                    // OnFieldCodeListChanged.
                    FieldCodeListComboBox.SelectedValue = createFieldCodeList.SurveyFieldCodeList.FID;
                }
            }
            catch (Exception e)
            {
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        /// <summary>
        /// Handler for the Click event on DeleteFieldCodeListButton
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event's arguments.</param>
        private void OnDeleteFieldCodeListClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // Deletion needs both a combo box selection and a current list; with either one
                // missing, the click does nothing.
                if (FieldCodeListComboBox.SelectedValue != null && fieldCodeManageLayer.FieldCodeList != null)
                {
                    // Lists reported as in use are refused with an information message, and no
                    // confirmation is asked.
                    if (fieldCodeManageLayer.FieldCodeList.IsUsed)
                    {
                        MessageBox.Show(XmlFormats.FieldCodeListCannotBeDeleted,
                            XmlFormats.DeleteFieldCodeListWindowTitle,
                            MessageBoxButton.OK);
                        return;
                    }

                    if (MessageBox.Show(string.Format(XmlFormats.DeleteCurrentFieldCodeList,
                                                       fieldCodeManageLayer.FieldCodeList.Name),
                                         XmlFormats.DeleteFieldCodeListWindowTitle,
                                         MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Confirmed deletion removes the list and saves the collection
                        // immediately, without going through the Save button.
                        this.RemoveFieldCodeList(fieldCodeManageLayer.FieldCodeList);
                    }
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Handler for the Click event on EditFieldCodeListButton
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event's arguments.</param>
        private void OnEditNewFieldCodeListClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // Without a current list the click is ignored. Nothing is saved here; any edits
                // wait for a later save.
                if (fieldCodeManageLayer.FieldCodeList != null)
                {
                    // The edit dialog is given the current list object and is owned by this
                    // window.
                    var editFieldCodeList = new EditFieldCodeList(fieldCodeManageLayer.FieldCodeList) { Owner = this };

                    editFieldCodeList.ShowDialog();
                }
            }
            catch (Exception e)
            {
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        /// <summary>
        /// Handler for the Click event on SaveButton
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event's arguments.</param>
        private void OnSave(object sender, RoutedEventArgs args)
        {
            try
            {
                // When validation of the observed controls fails, nothing is committed or saved.
                if (ManageFieldCodeListMediator.ValidateObservedControls())
                {
                    // Commits pending cell edits in both grids so that their values are part of
                    // the save.
                    this.EndEditOperationOnDataGridView(this.ManageFieldCodeListCalculation.dataGridManageFieldCodeListCalculation);
                    this.EndEditOperationOnDataGridView(this.ManageFieldCodeListDistribution.dataGridManageFieldCodeListDistribution);
                    this.SaveFieldCodeLists();
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Event handler of the <see cref="FieldCodeListManager"/> ImportButton Click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">A <see cref="System.Windows.RoutedEventArgs"/> object that contains the event data.</param>
        private void OnImportClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The current list is settled first, so unsaved edits are saved, reset or dropped
                // before the imported lists are added.
                if (fieldCodeManageLayer.FieldCodeList != null)
                {
                    this.FieldCodeListModifiedStatus();
                }

                // The inner try handles only the two survey data exception types and reports them
                // with the import error text. Everything else reaches the outer catch.
                try
                {
                    OpenFileDialog openFile = new OpenFileDialog();
                    // Filter pairs a display label with a pattern in the form
                    // label|*.xml|label|*.*, offering XML files and all files.
                    openFile.Filter = XmlFormats.SaveFileDialogXMLFilter + "|*.xml|" + XmlFormats.SaveFileDialogAllFilesFilter + "|*.*";
                    // ShowDialog returns a nullable bool; Value is true only when the user
                    // confirmed a file.
                    if (openFile.ShowDialog(this).Value)
                    {
                        string fileName = openFile.FileName;
                        // An empty file name returns early, which also skips the Focus call at the
                        // end.
                        if (string.IsNullOrEmpty(fileName))
                            return;

                        // Load the XML document
                        var document = new XmlDocument();
                        // File access, security and XML parse failures are all wrapped as
                        // LoadXmlFileException and handled by whichever catch matches that type.
                        try
                        {
                            document.Load(fileName);
                        }
                        catch (UnauthorizedAccessException e)
                        {
                            throw new LoadXmlFileException(e);
                        }
                        catch (XmlException e)
                        {
                            throw new LoadXmlFileException(e);
                        }
                        catch (System.Security.SecurityException e)
                        {
                            throw new LoadXmlFileException(e);
                        }
                        catch (IOException e)
                        {
                            throw new LoadXmlFileException(e);
                        }

                        // A document with no nodes at all counts as an empty file.
                        if (!document.HasChildNodes)
                        {
                            throw new EmptyXmlFileException();
                        }

                        SurveyFieldCodeList[] fieldCodeLists;
                        // The conversion and the database save both run inside one draw burst.
                        using (SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                        {
                            // Convert XML to list
                            var surveyFieldCodeListConvert = new SurveyFieldCodeListConvert();
                            // The converter builds list objects from the document using the TB
                            // connection.
                            fieldCodeLists =
                                surveyFieldCodeListConvert.ImportFromXml(document,
                                                                         SurveyApplication.DataObject.TBConnection);

                            // A document that parses but yields no lists raises the same
                            // empty-file exception as one with no nodes.
                            if (fieldCodeLists.Length == 0)
                            {
                                throw new EmptyXmlFileException();
                            }

                            // Submit to database
                            foreach (SurveyFieldCodeList surveyFieldCodeList in fieldCodeLists)
                            {
                                // Each imported list goes into the bound collection, so it appears
                                // in the combo box right away.
                                fieldCodeManageLayer.FieldCodeLists.Add(surveyFieldCodeList);
                            }
                            // Stores all imported lists together in a single transaction on the
                            // collection.
                            fieldCodeManageLayer.FieldCodeLists.SaveInTransaction();
                        }

                        // Only a single imported list is auto-selected, by picking the last combo
                        // box item. After importing several lists, the selection is left
                        // unchanged.
                        if (fieldCodeLists.Length == 1 && FieldCodeListComboBox.Items.Count > 0)
                        {
                            FieldCodeListComboBox.SelectedIndex = FieldCodeListComboBox.Items.Count - 1;
                            if (FieldCodeListComboBox.Items.Count == 2)
                            {
                                FieldCodeListComboBox.SelectedIndex = 1;
                            }
                        }

                        // Reports the number of imported lists; importing a file with three lists
                        // shows 3.
                        MessageBox.Show(string.Format(XmlFormats.FieldcodelistImported, fieldCodeLists.Length), XmlFormats.FieldcodelistImport, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }
                catch (SurveyDataException e)
                {
                    ExceptionHandlingManager.ShowDataDialog(e, XmlFormats.ErrorImportingFieldcodelist);
                }
                catch (SurveyApplicationDataException e)
                {
                    ExceptionHandlingManager.ShowDataDialog(e, XmlFormats.ErrorImportingFieldcodelist);
                }

                // Returns focus to this window after the file and message dialogs close.
                this.Focus();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Event handler of the <see cref="FieldCodeListManager"/> ExportButton Click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">A <see cref="System.Windows.RoutedEventArgs"/> object that contains the event data.</param>
        private void OnExportClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The current list is settled first, so the exported object reflects a save or a
                // reset made at the prompt.
                if (fieldCodeManageLayer.FieldCodeList != null)
                {
                    this.FieldCodeListModifiedStatus();
                }

                try
                {
                    // Needs both a combo box selection and a current list. Otherwise a warning
                    // asks the user to choose a list first.
                    if (FieldCodeListComboBox.SelectedValue != null && fieldCodeManageLayer.FieldCodeList != null)
                    {
                        SaveFileDialog saveFile = new SaveFileDialog();
                        saveFile.Filter = XmlFormats.SaveFileDialogXMLFilter + "|*.xml|" + XmlFormats.SaveFileDialogAllFilesFilter + "|*.*";
                        // If the selected item is not a SurveyFieldCodeList, the method ends
                        // without opening the save dialog.
                        var fieldCodeList = FieldCodeListComboBox.SelectedItem as SurveyFieldCodeList;
                        if (fieldCodeList != null)
                        {
                            if (saveFile.ShowDialog(this).Value)
                            {
                                string fileName = saveFile.FileName;
                                if (string.IsNullOrEmpty(fileName))
                                    return;

                                SurveyFieldCodeListConvert surveyFieldCodeListConvert = new SurveyFieldCodeListConvert();
                                // Exports only the layer's current list, wrapped in a one-element
                                // array for the converter.
                                XmlDocument document = surveyFieldCodeListConvert.ExportToXml(new SurveyFieldCodeList[] { fieldCodeManageLayer.FieldCodeList });
                                // File access and security failures while writing are wrapped as
                                // SaveXmlFileException.
                                try
                                {
                                    document.Save(fileName);
                                }
                                catch (UnauthorizedAccessException e)
                                {
                                    throw new SaveXmlFileException(e);
                                }
                                catch (System.Security.SecurityException e)
                                {
                                    throw new SaveXmlFileException(e);
                                }
                                catch (IOException e)
                                {
                                    throw new SaveXmlFileException(e);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Shown as a warning, and no file dialog is opened.
                        MessageBox.Show(XmlFormats.NoFieldcodelistSelectedAndToSelectOne, XmlFormats.FieldcodelistExport, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                }
                catch (SurveyDataException e)
                {
                    ExceptionHandlingManager.ShowDataDialog(e, XmlFormats.ErrorExportingFieldcodelist);
                }
                catch (SurveyApplicationDataException e)
                {
                    ExceptionHandlingManager.ShowDataDialog(e, XmlFormats.ErrorExportingFieldcodelist);
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Handler for the Click event on AddNewFieldCodeButton
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event's arguments.</param>
        private void OnAddNewFieldCodeClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The selected tab decides which kind of entry is added. Any index other than 0 or
                // 1 does nothing.
                switch (TabControlManageFieldCodeList.SelectedIndex)
                {
                    case (int)ManageFieldCodeListTabs.TabItemCalculation:
                        this.AddFieldCodeCalculation();
                        break;
                    case (int)ManageFieldCodeListTabs.TabItemDistribution:
                        this.AddFieldCodeDistribution();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Handler for the Click event on RemoveNewFieldCodeButton
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="args">The event's arguments.</param>
        private void OnRemoveNewFieldCodeClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // The selected tab decides which grid's selected rows are removed. Any index other
                // than 0 or 1 does nothing.
                switch (TabControlManageFieldCodeList.SelectedIndex)
                {
                    case (int)ManageFieldCodeListTabs.TabItemCalculation:
                        this.RemoveFieldCodeCalculation();
                        break;
                    case (int)ManageFieldCodeListTabs.TabItemDistribution:
                        this.RemoveFieldCodeDistribution();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Handler for the AddNewFieldCodeDistribution Button / Control
        /// </summary>
        private void AddFieldCodeDistribution()
        {
            // ShowDialog().Value is true only when the dialog sets a true DialogResult. Cancel
            // leaves the list untouched.
            var addFieldCodeDistribution = new AddFieldCodeDistribution() { Owner = this };
            if (addFieldCodeDistribution.ShowDialog().Value)
            {
                var fieldCodeDistributionLayer = addFieldCodeDistribution.FieldCodeDistributionLayer;
                // A confirmed dialog that produced no data layer is ignored.
                if (fieldCodeDistributionLayer != null)
                {
                    string fieldCode = fieldCodeDistributionLayer.FieldCode;
                    // A missing or empty field code throws UnexpectedException, which
                    // OnAddNewFieldCodeClicked shows in a dialog.
                    if (fieldCode == null || fieldCode == string.Empty)
                        throw new UnexpectedException(XmlFormats.EmptyFieldCode);

                    // The layer returns the distribution entry for this code, and that entry may
                    // already carry tolerances. The properties below are applied to the returned
                    // object.
                    SurveyFieldCodeDistribution surveyFieldCodeDistribution = fieldCodeManageLayer.AddFieldCodeDistribution(fieldCode);
                    // Do not overwrite the tolerances if they are already set
                    if (surveyFieldCodeDistribution.Tolerances == null || surveyFieldCodeDistribution.Tolerances == string.Empty)
                        surveyFieldCodeDistribution.Tolerances = fieldCodeDistributionLayer.Tolerances;

                    // Unlike tolerances, these properties are always overwritten with the dialog's
                    // values, even when those values are null.
                    surveyFieldCodeDistribution.RuleName = fieldCodeDistributionLayer.RuleName;
                    surveyFieldCodeDistribution.DocumentPlaceholder = fieldCodeDistributionLayer.DocumentPlaceholder;
                    surveyFieldCodeDistribution.FeatureClassName = fieldCodeDistributionLayer.FeatureClassName;
                    surveyFieldCodeDistribution.UseIdentifier = fieldCodeDistributionLayer.UseIdentifier;
                    surveyFieldCodeDistribution.UpdateCoordinate = fieldCodeDistributionLayer.UpdateCoordinate;

                    // Start adding each Attribute and Value
                    if (fieldCodeDistributionLayer.AttributeName1 != null)
                    {
                        // Attribute pairs are copied in order from 1 to 10, and copying stops at
                        // the first null name. For example, with names 1, 2 and 4 set and name 3
                        // null, only pairs 1 and 2 are copied. A value is copied whenever its name
                        // is non-null, even if the value itself is null.
                        surveyFieldCodeDistribution.AttributeName1 = fieldCodeDistributionLayer.AttributeName1;
                        surveyFieldCodeDistribution.AttributeValue1 = fieldCodeDistributionLayer.AttributeValue1;

                        if (fieldCodeDistributionLayer.AttributeName2 != null)
                        {
                            surveyFieldCodeDistribution.AttributeName2 = fieldCodeDistributionLayer.AttributeName2;
                            surveyFieldCodeDistribution.AttributeValue2 = fieldCodeDistributionLayer.AttributeValue2;

                            if (fieldCodeDistributionLayer.AttributeName3 != null)
                            {
                                surveyFieldCodeDistribution.AttributeName3 = fieldCodeDistributionLayer.AttributeName3;
                                surveyFieldCodeDistribution.AttributeValue3 = fieldCodeDistributionLayer.AttributeValue3;

                                if (fieldCodeDistributionLayer.AttributeName4 != null)
                                {
                                    surveyFieldCodeDistribution.AttributeName4 = fieldCodeDistributionLayer.AttributeName4;
                                    surveyFieldCodeDistribution.AttributeValue4 = fieldCodeDistributionLayer.AttributeValue4;

                                    if (fieldCodeDistributionLayer.AttributeName5 != null)
                                    {
                                        surveyFieldCodeDistribution.AttributeName5 = fieldCodeDistributionLayer.AttributeName5;
                                        surveyFieldCodeDistribution.AttributeValue5 = fieldCodeDistributionLayer.AttributeValue5;

                                        if (fieldCodeDistributionLayer.AttributeName6 != null)
                                        {
                                            surveyFieldCodeDistribution.AttributeName6 = fieldCodeDistributionLayer.AttributeName6;
                                            surveyFieldCodeDistribution.AttributeValue6 = fieldCodeDistributionLayer.AttributeValue6;

                                            if (fieldCodeDistributionLayer.AttributeName7 != null)
                                            {
                                                surveyFieldCodeDistribution.AttributeName7 = fieldCodeDistributionLayer.AttributeName7;
                                                surveyFieldCodeDistribution.AttributeValue7 = fieldCodeDistributionLayer.AttributeValue7;

                                                if (fieldCodeDistributionLayer.AttributeName8 != null)
                                                {
                                                    surveyFieldCodeDistribution.AttributeName8 = fieldCodeDistributionLayer.AttributeName8;
                                                    surveyFieldCodeDistribution.AttributeValue8 = fieldCodeDistributionLayer.AttributeValue8;

                                                    if (fieldCodeDistributionLayer.AttributeName9 != null)
                                                    {
                                                        surveyFieldCodeDistribution.AttributeName9 = fieldCodeDistributionLayer.AttributeName9;
                                                        surveyFieldCodeDistribution.AttributeValue9 = fieldCodeDistributionLayer.AttributeValue9;

                                                        if (fieldCodeDistributionLayer.AttributeName10 != null)
                                                        {
                                                            surveyFieldCodeDistribution.AttributeName10 = fieldCodeDistributionLayer.AttributeName10;
                                                            // Pair 10 is the last pair the dialog offers, so
                                                            // nesting ends here.
                                                            surveyFieldCodeDistribution.AttributeValue10 = fieldCodeDistributionLayer.AttributeValue10;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void RemoveFieldCodeDistribution()
        {
            // All selected entries are collected before any are removed, so the loop never walks
            // the grid's selection while the bound data changes.
            var fieldCodeDistributionList = GetSelectedDistributionDataGridViewRows(this.ManageFieldCodeListDistribution.dataGridManageFieldCodeListDistribution.SelectedRows);
            foreach (var fieldCodeDistribution in fieldCodeDistributionList)
            {
                // Each removal goes through the layer, which tracks it as a change to save later.
                fieldCodeManageLayer.RemoveFieldCodeDistribution(fieldCodeDistribution);
            }

            // With no rows selected, nothing is removed and the user is asked to select a row.
            if (fieldCodeDistributionList.Count == 0)
            {
                MessageBox.Show(XmlFormats.SelectingRow, XmlFormats.DeleteFieldCodeListWindowTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

        }

        /// <summary>
        /// Handler for the AddNewFieldCodeCalculation Button / Control
        /// </summary>
        private void AddFieldCodeCalculation()
        {
            // The calculation dialog is given the layer itself and is owned by this window.
            var addFieldCodeCalculation = new AddFieldCodeCalculation(fieldCodeManageLayer) { Owner = this };
            if (addFieldCodeCalculation.ShowDialog().Value)
            {
                var fieldCodeCalculationLayer = addFieldCodeCalculation.FieldCodeCalculationLayer;
                if (fieldCodeCalculationLayer != null)
                {
                    string fieldCode = fieldCodeCalculationLayer.FieldCode;
                    // A missing or empty field code throws UnexpectedException, which the calling
                    // click handler reports.
                    if (fieldCode == null || fieldCode == string.Empty)
                        throw new UnexpectedException(XmlFormats.EmptyFieldCode);

                    // The layer creates or returns the field code entry for this code, and the
                    // dialog's values are written onto it.
                    SurveyFieldCode fieldCodeManage = fieldCodeManageLayer.AddFieldCode(fieldCode);
                    fieldCodeManage.DocumentPlaceholder = fieldCodeCalculationLayer.DocumentPlaceholder;
                    fieldCodeManage.FeatureClassName = fieldCodeCalculationLayer.FeatureClassName;

                    // These fields are depending each other, so if one of them are entered, so must the 
                    // other ones also be eneterd. Thereby they can be accessed in the same manner, 
                    // (without null check).
                    fieldCodeManage.IdenticalPointSearch = fieldCodeCalculationLayer.IdenticalPointSearch;
                    // Identifier, position and tolerance are copied only when the search flag is
                    // set. When it is false, those properties keep whatever values the entry
                    // already had.
                    if (fieldCodeCalculationLayer.IdenticalPointSearch)
                    {
                        fieldCodeManage.IdenticalPointSearchIdentifier = fieldCodeCalculationLayer.IdenticalPointSearchIdentifier;
                        fieldCodeManage.IdenticalPointSearchPosition = fieldCodeCalculationLayer.IdenticalPointSearchPosition;
                        fieldCodeManage.IdenticalPointSearchTolerance = fieldCodeCalculationLayer.IdenticalPointSearchTolerance;
                    }

                    // These fields are depending each other, so if one of them are entered, so must the 
                    // other ones also be eneterd. Thereby they can be accessed in the same manner, 
                    // (without null check).
                    fieldCodeManage.ExistingPointSearch = fieldCodeCalculationLayer.ExistingPointSearch;
                    // The same rule applies to the existing point search: its three values are
                    // copied only when the flag is true.
                    if (fieldCodeCalculationLayer.ExistingPointSearch)
                    {
                        fieldCodeManage.ExistingPointSearchIdentifier = fieldCodeCalculationLayer.ExistingPointSearchIdentifier;
                        fieldCodeManage.ExistingPointSearchPosition = fieldCodeCalculationLayer.ExistingPointSearchPosition;
                        fieldCodeManage.ExistingPointSearchTolerance = fieldCodeCalculationLayer.ExistingPointSearchTolerance;
                    }
                }
            }
        }

        private void RemoveFieldCodeCalculation()
        {
            // Collects the selected calculation entries before removing any, mirroring the
            // distribution path.
            var fieldCodeCalculationList = GetSelectedCalculationDataGridViewRows(ManageFieldCodeListCalculation.dataGridManageFieldCodeListCalculation.SelectedRows);
            foreach (var fieldCodeCalculation in fieldCodeCalculationList)
            {
                fieldCodeManageLayer.RemoveFieldCode(fieldCodeCalculation);
            }

            // With no rows selected, the user is asked to select a row; this message uses the
            // TBSurvey title instead of the delete title.
            if (fieldCodeCalculationList.Count == 0)
            {
                MessageBox.Show(XmlFormats.SelectingRow, XmlFormats.TBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }

        /// <summary>
        /// Create a list containing all SurveyFieldCodeDistribution items that are selected in the DataGridView,
        /// so that all of them can be removed from the database.
        /// </summary>
        /// <param name="selectedRows">The reference pointer to the selected rows in the DataGridView.</param>
        /// <returns>Return a list containing SurveyFieldCodeDistribution items.</returns>
        private List<SurveyFieldCodeDistribution> GetSelectedDistributionDataGridViewRows(
            System.Windows.Forms.DataGridViewSelectedRowCollection selectedRows)
        {
            // Every selected row must be bound to a SurveyFieldCodeDistribution. A row bound to
            // anything else, or to nothing, such as the grid's new-row placeholder, throws before
            // any entry is returned.
            var returnList = new List<SurveyFieldCodeDistribution>();
            foreach (System.Windows.Forms.DataGridViewRow dataGridView in selectedRows)
            {
                var fieldCodeDistribution = dataGridView.DataBoundItem as SurveyFieldCodeDistribution;
                if (fieldCodeDistribution == null)
                {
                    throw new NullReferenceException("Unexpected item in the data grid selected rows.");
                }

                returnList.Add(fieldCodeDistribution);
            }
            return returnList;
        }

        /// <summary>
        /// Create a list containing all SurveyFieldCode items that are selected in the DataGridView,
        /// so that all of them can be removed from the database.
        /// </summary>
        /// <param name="selectedRows">The reference pointer to the selected rows in the DataGridView.</param>
        /// <returns>Return a list containing SurveyFieldCode items.</returns>
        private List<SurveyFieldCode> GetSelectedCalculationDataGridViewRows(
            System.Windows.Forms.DataGridViewSelectedRowCollection selectedRows)
        {
            // Every selected row must be bound to a SurveyFieldCode. A row bound to anything else,
            // or to nothing, throws, so a partial list is never returned.
            var returnList = new List<SurveyFieldCode>();
            foreach (System.Windows.Forms.DataGridViewRow dataGridView in selectedRows)
            {
                var fieldCode = dataGridView.DataBoundItem as SurveyFieldCode;
                if (fieldCode == null)
                {
                    throw new NullReferenceException("Unexpected item in the data grid selected rows.");
                }

                returnList.Add(fieldCode);
            }
            return returnList;
        }

        /// <summary>
        /// Handler for the window closing event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // The base handler runs first, and the save prompt follows. The prompt never sets
            // e.Cancel, so answering it cannot stop the window from closing.
            base.OnClosing(e);
            if (fieldCodeManageLayer.FieldCodeList != null)
            {
                FieldCodeListModifiedStatus();
            }
        }

        private void OnCancel(object sender, RoutedEventArgs args)
        {
            try
            {
                // Closing goes through OnClosing, which gives the user the chance to save the
                // current list.
                Close();
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                // Opens the help topic identified by the Help_SurveyFieldCodeListManager resource
                // through the host document's application.
                SurveyApplication.Document.Application.ShowHelp(XmlFormats.Help_SurveyFieldCodeListManager);
            }
            catch (Exception exception)
            {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }
        #endregion
    }
}
