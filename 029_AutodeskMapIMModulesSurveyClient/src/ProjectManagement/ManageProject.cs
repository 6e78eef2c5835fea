/*
 * Window for managing survey project groups, projects, calculation projects and the field code
 * list assigned to the current project. Every handler reads the shared data object and its cache
 * through the SurveyApplication property, and most actions open a child dialog owned by this
 * window. Field code calculation and distribution documents are loaded per project into two fields
 * and saved back before the group or project changes, before the field code manager opens, and
 * when the window closes. Copying a calculation project runs on a background job under a status
 * form inside a database transaction.
 */
namespace Autodesk.Map.IM.Modules.Survey.Client.ProjectManagement
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Input;
    using Autodesk.Map.IM.Data.Provider;
    using Autodesk.Map.IM.Data.Util;
    using Autodesk.Map.IM.Forms.Desktop;
    using Autodesk.Map.IM.Forms.WpfControls.SortableListView;
    using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
    using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
    using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
    using Autodesk.Map.IM.Modules.Survey.API.Util;
    using Autodesk.Map.IM.Modules.Survey.Client.Properties;
    using Autodesk.Map.IM.Modules.Survey.Client.Utils;
    using Microsoft.Win32;
    using log4net;

    /// <summary>
    /// Interaction logic for ManageProject.xaml
    /// </summary>
    internal partial class ManageProject : Window
    {
        /// <summary>
        /// Calculation document of the selected field code list for the current project, or null
        /// when nothing has been loaded yet; SaveFCCalc skips saving while it is null.
        /// </summary>
        private SurveyDocumentCalculations documentCalculations;
        /// <summary>
        /// Distribution counterpart of documentCalculations, loaded, replaced and saved the same
        /// way by LoadAndBindDataFCDistr and SaveFCDistr.
        /// </summary>
        private SurveyDocumentDistributions documentDistributions;

        /// <summary>
        /// InitializeComponent must run first because the later steps read and set named controls.
        /// The two section initializers only ever expand expanders, so InitProjectSection cannot
        /// undo what InitCalculationProjectSection did. InitFieldCodeSection can throw a
        /// LoadFieldCodeListException, which then propagates out of the constructor.
        /// </summary>
        public ManageProject()
        {
            InitializeComponent();
            Icon = SurveyApplication.SurveyIcon;
            DataContext = SurveyApplication.DataObject;
            CalculateSize();
            InitCalculationProjectSection();
            InitProjectSection();
            InitFieldCodeSection();
        }

        /// <summary>
        /// The parameterless constructor runs first, so the expanders it opened are collapsed here
        /// afterwards. Only the section matching modelType keeps its current state; for example,
        /// Project collapses the group and calculation sections and leaves the project expander as
        /// the cache selection set it. The field code list expander is never changed here.
        /// </summary>
        public ManageProject(SurveyApplication.ModelType modelType)
            : this()
        {
            switch (modelType)
            {
                case SurveyApplication.ModelType.ProjectGroup:
                    this.projectExpander.IsExpanded = false;
                    this.calculationProjectExpander.IsExpanded = false;
                    break;
                case SurveyApplication.ModelType.Project:
                    this.projectGroupExpander.IsExpanded = false;
                    this.calculationProjectExpander.IsExpanded = false;
                    break;
                case SurveyApplication.ModelType.CalculationProject:
                    this.projectGroupExpander.IsExpanded = false;
                    this.projectExpander.IsExpanded = false;
                    break;
            }
        }

        /// <summary>
        /// Nothing is cached in a field; each access reads
        /// Utils.WeakSingleton&lt;SurveyApplication&gt;.Instance again.
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get { return Utils.WeakSingleton<SurveyApplication>.Instance; }
        }

        /// <summary>
        /// Limits the window to the application's maximum size and then lets it size itself to its
        /// content. As expanders open and close, the window grows and shrinks, but never beyond
        /// those limits.
        /// </summary>
        private void CalculateSize()
        {
            this.MainStackPanelManage.DataContext = this.SurveyApplication.DataObject;
            if (this.SurveyApplication != null)
            {
                this.MaxWidth = this.SurveyApplication.MaxWidth;
                this.MaxHeight = this.SurveyApplication.MaxHeight;
            }
            this.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
        }

        private void InitCalculationProjectSection()
        {
            // if there is a project selected the calculation project section is expanded
            if (this.SurveyApplication.DataObject.Cache.SurveyProject != null)
            {
                this.calculationProjectExpander.IsExpanded = true;
            }
        }

        /// <summary>
        /// The project section opens only when a group is selected. The field code list section
        /// opens as well when the selected project has no list assigned, so the user sees where to
        /// assign one.
        /// </summary>
        private void InitProjectSection()
        {
            if (this.SurveyApplication.DataObject.Cache.SurveyProjectGroup != null)
            {
                this.projectExpander.IsExpanded = true;
                if (this.SurveyApplication.DataObject.Cache.SurveyProject != null &&
                    this.SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeList == null)
                {
                    // if there is a project selected and no field code list assigned, the
                    // FieldCodeList section is expanded
                    this.fieldCodeListExpander.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// The field code lists are created at most once and stored on the shared data object, so
        /// later windows reuse the same collection. A data exception is wrapped in
        /// LoadFieldCodeListException; any other exception is rethrown unchanged.
        /// </summary>
        private void InitFieldCodeSection()
        {
            try
            {
                if (this.SurveyApplication.DataObject.SurveyFieldCodeLists == null)
                {
                    this.SurveyApplication.DataObject.SurveyFieldCodeLists = new SurveyFieldCodeLists(this.SurveyApplication.DataObject.TBConnection);
                }
                this.fieldCodeCollection.Collection = this.SurveyApplication.DataObject.SurveyFieldCodeLists;
            }
            catch (Exception ex)
            {
                if (SurveyExceptionUtil.IsDataException(ex))
                {
                    throw new LoadFieldCodeListException(ex);
                }
                throw;
            }
        }

        #region Group
        /// <summary>
        /// Command handler for the new project group command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnNewProjectGroup(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // ShowDialog blocks until the child dialog closes. Owner keeps the dialog on top
                // of this window.
                CreateProjectGroup creater = new CreateProjectGroup();
                creater.Owner = this;
                creater.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Command handler for the new project group command validation.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCanCreateProjectGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // Unlike the project and calculation project checks, this one needs no current
            // selection; it requires only a loaded data object and cache.
            e.CanExecute = (this.SurveyApplication.DataObject != null) && (this.SurveyApplication.DataObject.Cache != null);
        }

        /// <summary>
        /// Command handler for the manage project group command validation.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCanManageProjectGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, so edit and delete stay disabled until
            // the user picks a group.
            e.CanExecute = this.projectGroupLBox.SelectedIndex != -1;
        }

        /// <summary>
        /// Command handler for the delete project group command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnDeleteProjectGroup(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // All selected items are passed on, so a multi-selection is handed to the Delete
                // dialog as a whole.
                Delete deleter = new Delete(SurveyApplication.ModelType.ProjectGroup, this.projectGroupLBox.SelectedItems);
                deleter.Owner = this;
                deleter.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Command handler for the edit project group command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnEditProjectGroup(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                EditProjectGroup editor = new EditProjectGroup();
                editor.Owner = this;
                editor.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Event handler for project group selection changed event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The event arguments.</param>
        private void OnProjectGroupChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs args)
        {
            try
            {
                // Pending field code edits are written out before the group switch. The loaded
                // documents themselves are not replaced here; that happens when the project
                // selection changes.
                this.SaveFCCalc();
                this.SaveFCDistr();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        #endregion Group

        #region Project
        /// <summary>
        /// Command handler for the new project command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnNewProject(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                CreateProject creater = new CreateProject();
                creater.Owner = this;
                creater.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Command handler for the new project command validation.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCanCreateProject(object sender, CanExecuteRoutedEventArgs e)
        {
            // When DataObject is null, CanExecute is left at its default of false.
            if (this.SurveyApplication.DataObject != null)
            {
                e.CanExecute = (this.SurveyApplication.DataObject.Cache != null) &&
                    (this.SurveyApplication.DataObject.Cache.SurveyProjectGroup != null);
            }
        }

        /// <summary>
        /// Command handler for the manage project command validation.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCanManageProject(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while a project is selected in the list.
            e.CanExecute = this.projectLBox.SelectedIndex != -1;
        }

        /// <summary>
        /// Command handler for the delete project command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnDeleteProject(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Passes every selected project to the Delete dialog in one call.
                Delete deleter = new Delete(SurveyApplication.ModelType.Project, this.projectLBox.SelectedItems);
                deleter.Owner = this;
                deleter.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Command handler for the edit project command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnEditProject(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                EditProject editor = new EditProject();
                editor.Owner = this;
                editor.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Event handler for project selection changed event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The event arguments.</param>
        private void OnProjectChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs args)
        {
            try
            {
                // The pending calculation and distribution edits are saved first: selecting the
                // new project's field code list below fires OnFieldCodeListChanged, and that and
                // LoadAndBindProjectFieldCodes replace documentCalculations and
                // documentDistributions. Saving later would drop the previous project's edits.
                this.SaveFCCalc();
                this.SaveFCDistr();
                // When no project is selected, nothing is selected in the combo box here, and the
                // reload below then unbinds both field code lists.
                if (this.SurveyApplication.DataObject.Cache.SurveyProject != null)
                {
                    // With no list assigned, the section is opened and index 0 is selected. The
                    // search loop below starts at 1 and casts only from index 1 on, so item 0 is
                    // not treated as a SurveyFieldCodeList.
                    if (this.SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeList == null)
                    {
                        this.fieldCodeListExpander.IsExpanded = true;
                        this.fieldCodeCBox.SelectedIndex = 0;
                    }
                    else
                    {
                        // Matches by FID, not by reference, because the project's FieldCodeList
                        // and the combo box items can be different objects. If no item matches,
                        // the current selection is kept.
                        for (int i = 1; i < this.fieldCodeCBox.Items.Count; i++)
                        {
                            if (((SurveyFieldCodeList)this.fieldCodeCBox.Items[i]).FID == this.SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeList.FID)
                            {
                                this.fieldCodeCBox.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
                // Reloads the documents for whichever list is now selected; a non-list item at
                // index 0 makes both lists unbound.
                this.LoadAndBindProjectFieldCodes();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        #endregion Project

        #region Calculation project
        /// <summary>
        /// Command handler for the new calculation project command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnNewCalculationProject(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // OnCanCreateCalculationProject enables this command only when a project is
                // selected, so SurveyProject is expected to be non-null here. Without an assigned
                // field code list, a warning is shown instead of the create dialog.
                if (this.SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeList == null)
                {
                    MessageBox.Show(
                        Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.AssignFieldcodelistToProjectBeforeCalculating,
                        SurveyPlugIn.ApplicationName,
                        MessageBoxButton.OK,
                        MessageBoxImage.Hand);
                }
                else
                {
                    CreateCalculationProject creater = new CreateCalculationProject();
                    creater.Owner = this;
                    creater.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Command handler for the new calculation project command validation.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCanCreateCalculationProject(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same pattern as OnCanCreateProject, but it requires a selected project rather than a
            // selected group.
            if (this.SurveyApplication.DataObject != null)
            {
                e.CanExecute = (this.SurveyApplication.DataObject.Cache != null) && (this.SurveyApplication.DataObject.Cache.SurveyProject != null);
            }
        }

        /// <summary>
        /// Command handler for the manage calculation project command validation.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="e">The event arguments.</param>
        private void OnCanManageCalculationProject(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled only while a calculation project is selected.
            e.CanExecute = this.calculationProjectLBox.SelectedIndex != -1;
        }

        /// <summary>
        /// Command handler for the delete calculation project command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnDeleteCalculationProject(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Hands all selected calculation projects to the Delete dialog together.
                Delete deleter = new Delete(SurveyApplication.ModelType.CalculationProject, this.calculationProjectLBox.SelectedItems);
                deleter.Owner = this;
                deleter.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Command handler for the edit calculation project command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnEditCalculationProject(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                EditCalculationProject editor = new EditCalculationProject();
                editor.Owner = this;
                editor.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Command handler for the copy calculation project command.
        /// </summary>
        /// <param name="sender">The source of the command.</param>
        /// <param name="args">The event arguments.</param>
        private void OnCopyCalculationProject(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Copy handles data errors itself; this catch receives only what Copy rethrows or
                // does not catch.
                this.Copy();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        #endregion

        private void OnFieldCodeSectionExpanded(object sender, System.Windows.RoutedEventArgs args)
        {
            try
            {
                // The combo box width follows the project list minus the expander's left margin
                // and padding. For example, an ActualWidth of 420 with a margin of 10 and padding
                // of 4 gives 406. Before layout, ActualWidth is 0, the result is not positive, and
                // the fixed 400 is used.
                double width = this.projectLBox.ActualWidth - this.fieldCodeListExpander.Margin.Left - this.fieldCodeListExpander.Padding.Left;
                if (width > 0)
                {
                    this.fieldCodeCBox.Width = width;
                }
                else
                {
                    this.fieldCodeCBox.Width = 400;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnFieldCodeListChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs args)
        {
            try
            {
                // The current project is saved before its field codes are reloaded for the newly
                // selected list.
                if (this.SurveyApplication.DataObject.Cache.SurveyProject != null)
                {
                    this.SurveyApplication.DataObject.Cache.SurveyProject.Save();
                    this.LoadAndBindProjectFieldCodes();
                }

                // Only a real SurveyFieldCodeList enables filling the document. Any other item, or
                // no selection, disables it and clears the manager parameter.
                if (this.fieldCodeCBox.SelectedItem is SurveyFieldCodeList)
                {
                    // The button fields are null-checked because this handler can run while they
                    // are not yet assigned.
                    if (this.fillDocumentBtn != null)
                    {
                        this.fillDocumentBtn.IsEnabled = true;
                    }
                    if (this.mngFildCodeListBTN != null && this.SurveyApplication.DataObject.Cache != null && this.SurveyApplication.DataObject.Cache.SurveyProject != null)
                    {
                        // The parameter built here reaches OnOpenFieldCodeManager as
                        // args.Parameter and is forwarded to the application's field code manager
                        // command.
                        this.mngFildCodeListBTN.CommandParameter = new DialogContentSelector(DialogContentSelector.ProjectView, this.SurveyApplication.DataObject.Cache.SurveyProject.FieldCodeListFID);
                    }
                }
                else
                {
                    if (this.fillDocumentBtn != null)
                    {
                        this.fillDocumentBtn.IsEnabled = false;
                    }
                    if (this.mngFildCodeListBTN != null)
                    {
                        this.mngFildCodeListBTN.CommandParameter = null;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        
        protected override void OnClosing(CancelEventArgs e)
        {
            // The saves run after base.OnClosing even if a Closing handler cancels the close.
            // Exceptions other than SurveyDataException escape from here because nothing catches
            // them.
            base.OnClosing(e);
            this.SaveFCCalc();
            this.SaveFCDistr();
        }
        
        private void OnFillDocument(object sender, System.Windows.RoutedEventArgs args)
        {
            try
            {
                // The current document objects are passed as they are. The fill button is enabled
                // only while a field code list is selected.
                FillDocument filler = new FillDocument(this.documentCalculations, this.documentDistributions);
                filler.Owner = this;
                filler.ShowDialog();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnClose(object sender, System.Windows.RoutedEventArgs args)
        {
            try
            {
                // Close goes through OnClosing, so pending field code edits are saved on this path
                // too.
                this.Close();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                SurveyApplication instance = SurveyApplication;
                // Opens the help topic named by the resource string through the host application
                // of the current document.
                instance.Document.Application.ShowHelp(Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.Help_SurveyManageProject);
            }
            catch (Exception e)
            {
                ExceptionHandlingManager.ShowExceptionDialog(e);
            }
        }

        /// <summary>
        /// Copies selected calculation project
        /// </summary>
        private void Copy()
        {
            // The previous cursor is kept so the finally block can restore it whether the copy
            // succeeds, fails or is rethrown.
            var cursor = this.Cursor;
            try
            {
                this.Cursor = Cursors.Wait;
                // The worker runs off the UI thread. The status form shows continuous progress and
                // aborts the thread when the user cancels.
                BackgroundJob<SurveyCalculationProject> job = new BackgroundJob<SurveyCalculationProject>(this.CopyCalcProject_WorkerThread);
                StatusForm<SurveyCalculationProject> statusForm = StatusForm<SurveyCalculationProject>.CreateContinuousForm(job);
                statusForm.CancelButtonEnabled = true;
                statusForm.AbortThreadOnCancel = true;
                statusForm.Status = String.Format(Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.CopyProjectAndSubElement, this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.Name);
                //Passing null as second parameter as slot for the return object
                statusForm.Parameters = new SurveyCalculationProject[] { this.SurveyApplication.DataObject.Cache.SurveyCalculationProject, null };
                // ShowDialog returns only after the job finishes or is cancelled, so slot 1 is
                // final when it is read next.
                statusForm.ShowDialog();

                // Slot 1 stays null when there was no original, when the user cancelled before the
                // commit, or when the job failed; in each case no new project is added.
                SurveyCalculationProject newCalcProject = statusForm.Parameters[1];
                if (newCalcProject != null)
                {
                    // The new copy is added to the cached list and made current, so the
                    // calculation project list shows and selects it.
                    newCalcProject.ResetCache();
                    this.SurveyApplication.DataObject.Cache.SurveyCalculationProjects.Add(newCalcProject);
                    this.SurveyApplication.DataObject.Cache.SurveyCalculationProject = newCalcProject;
                }
                this.InitCalculationProjectSection();
            }
            catch (SurveyDataException dataException)
            {
                   ExceptionHandlingManager.ShowDataDialog(dataException, Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ErrorCopying);
            }
            catch (StatusFormException statusFormException)
            {
                // Only a SurveyDataException wrapped by the status form is shown as a data dialog.
                // Any other failure is rethrown to OnCopyCalculationProject.
                if ((statusFormException.InnerException == null) || !(statusFormException.InnerException is SurveyDataException))
                {
                    throw;
                }
                ExceptionHandlingManager.ShowDataDialog(statusFormException.InnerException, Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ErrorCopying);
            }
            finally
            {
                this.Cursor = cursor;
            }
        }

        /// <summary>
        /// Runs on the background thread. Index 0 of calculationProjects holds the original and
        /// index 1 receives the committed copy.
        /// </summary>
        private void CopyCalcProject_WorkerThread(IStatusDisplay progressForm, params SurveyCalculationProject[] calculationProjects)
        {
            SurveyCalculationProject origCalcProject = calculationProjects[0];
            SurveyCalculationProject copyCalcProject = null;
            if (origCalcProject == null)
            {
                return; // no original calculation project to copy
            }

            // Execute all DB manipulation in a transaction
            Transaction tran = null;
            try
            {
                // Cloning and saving happen in one transaction, so a failure leaves no partial
                // copy in the database.
                tran = this.SurveyApplication.DataObject.TBConnection.BeginTransaction();
                // The draw burst scope covers the clone, the save and the commit, and it is
                // disposed before the transaction.
                using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                {
                    copyCalcProject = (SurveyCalculationProject)origCalcProject.Clone();
                    copyCalcProject.Save();
                    tran.Commit();
                    // The result is published only after a successful commit, so a failed commit
                    // leaves slot 1 null.
                    calculationProjects[1] = copyCalcProject;
                }
            }
            catch (System.Exception)
            {
                // tran is null when BeginTransaction itself throws; in that case there is nothing
                // to roll back.
                if (tran != null)
                {
                    tran.Rollback();
                }
                throw;
            }
            finally
            {
                if (tran != null)
                {
                    tran.Dispose();
                }
            }
        }

        /// <summary>
        /// Loads the calculation and distribution field codes of the selected field code list
        /// for the current project and binds them to the lists.
        /// </summary>
        private void LoadAndBindProjectFieldCodes()
        {
            // Both loaders receive the same selected item. The "as" cast turns a non-list entry
            // such as the index-0 item into null, which unbinds that list.
            this.LoadAndBindDataFCCalc(this.fieldCodeCBox.SelectedItem as SurveyFieldCodeList);
            this.LoadAndBindDataFCDistr(this.fieldCodeCBox.SelectedItem as SurveyFieldCodeList);
        }

        /// <summary>
        /// Replaces documentCalculations without saving the previous document, so callers that must
        /// keep pending edits call SaveFCCalc first, as OnProjectChanged and OnOpenFieldCodeManager
        /// do. The document is loaded for the current project's FID.
        /// </summary>
        private void LoadAndBindDataFCCalc(SurveyFieldCodeList surFCList)
        {
            try
            {
                if (surFCList != null && this.SurveyApplication.DataObject.Cache.SurveyProject != null)
                {
                    this.documentCalculations = surFCList.SurveyDocumentCalculationsObject(this.SurveyApplication.DataObject.Cache.SurveyProject.FID);
                    this.projectFieldCodesCalculation.ItemsSource = this.documentCalculations;
                }
                else if (this.projectFieldCodesCalculation != null)
                {
                    this.projectFieldCodesCalculation.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                // Data exceptions become LoadFieldCodeDataException; other exceptions are rethrown
                // unchanged.
                if (SurveyExceptionUtil.IsDataException(ex))
                {
                    throw new LoadFieldCodeDataException(ex);
                }
                throw;
            }
        }

        /// <summary>
        /// Mirrors LoadAndBindDataFCCalc for distributions, using the same project FID and the same
        /// rules for replacing and unbinding.
        /// </summary>
        private void LoadAndBindDataFCDistr(SurveyFieldCodeList surFCList)
        {
            try
            {
                if (surFCList != null && this.SurveyApplication.DataObject.Cache.SurveyProject != null)
                {
                    this.documentDistributions = surFCList.SurveyDocumentDistributionsObject(this.SurveyApplication.DataObject.Cache.SurveyProject.FID);
                    this.projectFieldCodesDistribution.ItemsSource = this.documentDistributions;
                }
                else if (this.projectFieldCodesDistribution != null)
                {
                    this.projectFieldCodesDistribution.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                if (SurveyExceptionUtil.IsDataException(ex))
                {
                    // Data exceptions become LoadFieldCodeDistException so the distribution load
                    // can be told apart from the calculation load.
                    throw new LoadFieldCodeDistException(ex);
                }
                throw;
            }
        }

        /// <summary>
        /// With nothing loaded, this does nothing. A SurveyDataException is shown and swallowed, so
        /// callers carry on switching selection after a failed save; other exceptions reach the
        /// caller.
        /// </summary>
        private void SaveFCCalc()
        {
            try
            {
                if (this.documentCalculations != null)
                {
                    // Saving in its own transaction inside a draw burst scope, as the copy worker
                    // does for its changes.
                    using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                    {
                        this.documentCalculations.SaveInTransaction();
                    }
                }
            }
            catch (SurveyDataException dataException)
            {
                ExceptionHandlingManager.ShowDataDialog(dataException, Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ErrorSavingFieldcodeDocumentCalculation);
            }
        }

        /// <summary>
        /// Same contract as SaveFCCalc, applied to the distribution document and with its own error
        /// message.
        /// </summary>
        private void SaveFCDistr()
        {
            try
            {
                if (this.documentDistributions != null)
                {
                    using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                    {
                        this.documentDistributions.SaveInTransaction();
                    }
                }
            }
            catch (SurveyDataException dataException)
            {
                ExceptionHandlingManager.ShowDataDialog(dataException, Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ErrorSavingFieldcodesDocumentDistribution);
            }
        }

        /// <summary>
        /// Exposes the static command so markup or other code can bind to it; the field is
        /// initialized before its first use.
        /// </summary>
        public static RoutedCommand OpenFieldCodeManagerCommand
        {
            get { return ManageProject.openFieldCodeManagerCommand; }
        }

        private void OnOpenFieldCodeManager(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                // Edits are saved before the manager opens. After Execute returns, both lists are
                // reloaded from the data source so they reflect its current state.
                this.SaveFCCalc();
                this.SaveFCDistr();
                // Forwards the parameter set in OnFieldCodeListChanged, which is null when no
                // field code list is selected, to the application's command, with the shared
                // application instance as the target.
                SurveyApplication.OpenFieldCodeManagerCommand.Execute(args.Parameter, Autodesk.Map.IM.Modules.Survey.Client.Utils.WeakSingleton<SurveyApplication>.Instance);
                this.LoadAndBindProjectFieldCodes();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// The command is named "OpenFieldCodeManagerCommand" and owned by ManageProject; a single
        /// instance is shared by every window.
        /// </summary>
        private static readonly RoutedCommand openFieldCodeManagerCommand = new RoutedCommand("OpenFieldCodeManagerCommand", typeof(ManageProject));

        /// <summary>
        /// Thrown when the field code lists could not be loaded.
        /// </summary>
        public class LoadFieldCodeListException : SurveyException
        {
            /// <summary>
            /// Wraps the underlying exception with the list-loading resource message and an empty
            /// string array; InitFieldCodeSection throws it only for data exceptions.
            /// </summary>
            public LoadFieldCodeListException(Exception innerException)
                : base(Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ErrorLoadingFieldcodeList, innerException, new string[0])
            {
            }
        }

        /// <summary>
        /// Thrown when the field code calculation data could not be loaded.
        /// </summary>
        public class LoadFieldCodeDataException : SurveyException
        {
            /// <summary>
            /// Thrown by LoadAndBindDataFCCalc for data exceptions, keeping the original exception
            /// as InnerException.
            /// </summary>
            public LoadFieldCodeDataException(Exception innerException)
                : base(Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ErrorLoadingFieldcodeData, innerException, new string[0])
            {
            }
        }

        /// <summary>
        /// Thrown when the field code distribution data could not be loaded.
        /// </summary>
        public class LoadFieldCodeDistException : SurveyException
        {
            /// <summary>
            /// Thrown by LoadAndBindDataFCDistr for data exceptions, with the distribution-loading
            /// resource message.
            /// </summary>
            public LoadFieldCodeDistException(Exception innerException)
                : base(Autodesk.Map.IM.Modules.Survey.Client.Properties.Resources.ErrorLoadingFieldcodeDistribution, innerException, new string[0])
            {
            }
        }
    }
}
