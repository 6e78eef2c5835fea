using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
{
    using Exception = System.Exception;
    /// <summary>
    ///     Interaction logic for Coordinate.xaml
    /// </summary>
    internal partial class Coordinate
    {
        /// <summary>
        ///     The selected dialog content
        /// </summary>
        private readonly DialogContentSelector dialogContentSelector;

        /// <summary>
        ///     The context menu strip
        /// </summary>
        private ContextMenuStrip contextMenuStrip;

        /// <summary>
        ///     The menu item set as fix point
        /// </summary>
        private ToolStripMenuItem menuItemSetAsFixPoint;

        /// <summary>
        ///     The menu item set as move point
        /// </summary>
        private ToolStripMenuItem menuItemSetAsMoveablePoint;

        /// <summary>
        ///     The menu item set as new point
        /// </summary>
        private ToolStripMenuItem menuItemSetAsNewPoint;

        /// <summary>
        ///     The coordinate managelayer object
        /// </summary>
        private readonly CoordinateManageLayer coordinateManageLayer;

        /// <summary>
        ///     Specifies if the tab item is loading for changing
        /// </summary>
        private bool isTabItemLoading;

        /// <summary>
        ///     Specifies if the selected rows in data grid should be highlighted for the first time
        /// </summary>
        private bool preselectDataGridViewRowsFirstTime = true;

        /// <summary>
        ///     The previous selected tab item index
        /// </summary>
        private int previousSelectedTabItemIndex = -1;

        internal Coordinate(DialogContentSelector dialogContentSelector)
        {
            InitializeComponent();
            // The dialog binds to the shared survey data object, and all later lookups go through
            // the weak singleton.
            DataContext = SurveyApplication.DataObject;
            var source = SurveyApplication.SurveyIcon;
            Icon = source;
            new FormLocator(SurveyApplication.DataObject.Document.Connection, this);
            // One manage layer for the current project serves all six tabs, holding their lists
            // and saving each role separately.
            coordinateManageLayer = new CoordinateManageLayer
                (
                    SurveyApplication.DataObject.TBConnection,
                    SurveyApplication.DataObject.Cache.SurveyCalculationProject,
                    SurveyApplication.Document.Application.Documents,
                    true
                );
            InitializeContextMenuStrip();
            RegisterDataGridViewHandlers();
            this.dialogContentSelector = dialogContentSelector;
        }

        /// <summary>
        ///     Gets the survey application.
        /// </summary>
        /// <value>The survey application.</value>
        public SurveyApplication SurveyApplication
        {
            get { return WeakSingleton<SurveyApplication>.Instance; }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is enable plani move.
        /// </summary>
        /// <value><c>true</c> if this instance is enable plani move; otherwise, <c>false</c>.</value>
        private bool IsEnablePlaniMove
        {
            get
            {
                SurveyCalculationProject surveyCalculationProject =
                    SurveyApplication.DataObject.Cache.SurveyCalculationProject;
                // The project's step must be at least IdenticalPoint, and planimetry must be part
                // of the calculation.
                return surveyCalculationProject.CurrentCalculationStep >= CalculationSteps.FindIdenticalPoints &&
                       surveyCalculationProject.CalculatePlanimetry;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is enable alti move.
        /// </summary>
        /// <value><c>true</c> if this instance is enable alti move; otherwise, <c>false</c>.</value>
        private bool IsEnableAltiMove
        {
            get
            {
                SurveyCalculationProject surveyCalculationProject =
                    SurveyApplication.DataObject.Cache.SurveyCalculationProject;
                return surveyCalculationProject.CurrentCalculationStep >= CalculationSteps.FindIdenticalPoints &&
                       surveyCalculationProject.CalculateHeights;
            }
        }

        /// <summary>
        ///     Initializes the context menu strip.
        /// </summary>
        private void InitializeContextMenuStrip()
        {
            contextMenuStrip = new ContextMenuStrip();
            menuItemSetAsFixPoint = new ToolStripMenuItem();
            menuItemSetAsMoveablePoint = new ToolStripMenuItem();
            menuItemSetAsNewPoint = new ToolStripMenuItem();
            contextMenuStrip.Items.AddRange(new ToolStripItem[]
                {menuItemSetAsFixPoint, menuItemSetAsMoveablePoint, menuItemSetAsNewPoint});
            menuItemSetAsFixPoint.Text = Properties.Resources.CoordinateSetAsFixPoint;
            menuItemSetAsFixPoint.Visible = true;
            menuItemSetAsFixPoint.Click += OnMenuItemSetFixPointClicked;
            menuItemSetAsMoveablePoint.Text = Properties.Resources.CoordinateSetAsMoveablePoint;
            menuItemSetAsMoveablePoint.Visible = true;
            menuItemSetAsMoveablePoint.Click += OnMenuItemSetMoveablePointClicked;
            menuItemSetAsNewPoint.Text = Properties.Resources.CoordinateSetAsNewPoint;
            menuItemSetAsNewPoint.Visible = true;
            menuItemSetAsNewPoint.Click += OnMenuItemSetNewPointClicked;
        }

        /// <summary>
        ///     Registers the data grid view handlers.
        /// </summary>
        private void RegisterDataGridViewHandlers()
        {
            ContentRendered += OnCoordinateContentRendered;
            CoordinateTabControl.SelectionChanged += OnCoordinateTabControlSelectionChanged;
            PlanimetryFixPoints.dataGridMain.CellBeginEdit += OnPlanimetryFixPointsCellBeginEdit;
            PlanimetryNewPoints.dataGridMain.CellBeginEdit += OnPlanimetryNewPointsCellBeginEdit;
            PlanimetryMoveablePoints.dataGridPlanimetryMoveablePoints.CellBeginEdit +=
                OnPlanimetryMoveablePointsCellBeginEdit;
            AltimetryFixPoints.dataGridMain.CellBeginEdit += OnAltimetryFixPointsCellBeginEdit;
            AltimetryNewPoints.dataGridMain.CellBeginEdit += OnAltimetryNewPointsCellBeginEdit;
            AltimetryMoveablePoints.dataGridAltimetryMoveablePoints.CellBeginEdit += OnAltimetryMoveablePointsCellBeginEdit;

            PlanimetryFixPoints.dataGridMain.MouseDown += OnPlanimetryFixPointsMouseDown;
            PlanimetryNewPoints.dataGridMain.MouseDown += OnPlanimetryNewPointsMouseDown;
            PlanimetryMoveablePoints.dataGridPlanimetryMoveablePoints.MouseDown += OnPlanimetryMoveablePointsMouseDown;
            AltimetryFixPoints.dataGridMain.MouseDown += OnAltimetryFixPointsMouseDown;
            AltimetryNewPoints.dataGridMain.MouseDown += OnAltimetryNewPointsMouseDown;
            AltimetryMoveablePoints.dataGridAltimetryMoveablePoints.MouseDown += OnAltimetryMoveablePointsMouseDown;
            // The manage layer raises this before a point type changes, so the same reset question
            // guards that change as well.
            coordinateManageLayer.onPropertyChanged += OnFieldPointTypeChange;
        }

        /// <summary>
        ///     Sets the context menu strip.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.MouseEventArgs"/> instance containing the event data.</param>
        /// <param name="dataGridViewSurveyCustom">The data grid view survey custom.</param>
        /// <param name="menuItemSetAsFixPointVisible">if set to <c>true</c> [menu item set as fix point visible].</param>
        /// <param name="menuItemSetAsMoveablePointVisible">if set to <c>true</c> [menu item set as moveable point visible].</param>
        /// <param name="menuItemSetAsNewPointVisible">if set to <c>true</c> [menu item set as new point visible].</param>
        private void ContextMenuStripSettings(MouseEventArgs e,
                                              DataGridViewSurveyCustom dataGridViewSurveyCustom,
                                              bool menuItemSetAsFixPointVisible,
                                              bool menuItemSetAsMoveablePointVisible,
                                              bool menuItemSetAsNewPointVisible,
                                              bool isPlanimetry)
        {
            // Only a single right-click sets up the menu. The menu is attached to the grid on
            // every such click, so its items are updated before the strip opens.
            if (dataGridViewSurveyCustom != null && e.Button == MouseButtons.Right && e.Clicks == 1)
            {
                DataGridView.HitTestInfo hitTestInfo = dataGridViewSurveyCustom.HitTest(e.X, e.Y);
                // The role items are shown only when the click lands on a row that is already part
                // of the selection. Clicks on headers, empty space or unselected rows hide all
                // three items.
                if (hitTestInfo.RowIndex >= 0 && dataGridViewSurveyCustom.SelectedRows.Count > 0
                    && dataGridViewSurveyCustom.Rows[hitTestInfo.RowIndex] != null &&
                    dataGridViewSurveyCustom.Rows[hitTestInfo.RowIndex].Selected)
                {
                    // The caller hides the item for the grid's own role, so a point can only be
                    // moved to one of the two other roles.
                    menuItemSetAsFixPoint.Visible = menuItemSetAsFixPointVisible;
                    menuItemSetAsMoveablePoint.Visible = menuItemSetAsMoveablePointVisible;
                    menuItemSetAsNewPoint.Visible = menuItemSetAsNewPointVisible;
                    bool enablePointSetter;

                    if (isPlanimetry)
                    {
                        // Role changes are enabled only from the IdenticalPoint step onward, and
                        // only for the computation (planimetry or heights) that the project
                        // actually calculates.
                        enablePointSetter = IsEnablePlaniMove;
                    }
                    else
                    {
                        enablePointSetter = IsEnableAltiMove;
                    }
                    menuItemSetAsFixPoint.Enabled = enablePointSetter;
                    menuItemSetAsMoveablePoint.Enabled = enablePointSetter;
                    menuItemSetAsNewPoint.Enabled = enablePointSetter;
                }
                else
                {
                    menuItemSetAsFixPoint.Visible = false;
                    menuItemSetAsMoveablePoint.Visible = false;
                    menuItemSetAsNewPoint.Visible = false;
                }
                dataGridViewSurveyCustom.ContextMenuStrip = contextMenuStrip;
            }
        }

        /// <summary>
        ///     Continues the modifying data.
        /// </summary>
        /// <returns></returns>
        private bool ContinueModifyingData()
        {
            bool result = true;
            // Only projects that have reached the Distribution step or later hold results that an
            // edit would invalidate. Earlier steps allow edits without asking.
            if ((int) SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= (int) CalculationSteps.DistributePoints)
            {
                if (
                    System.Windows.MessageBox.Show(Properties.Resources.InvalidateComputationModifyDataCalculateStep,
                                    Properties.Resources.InvalidateComputationModifyDataTitle, MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                {
                    // If the user agrees, the project is reset to the IdenticalPoint step. The
                    // three result pages are then left for the Compute page, because they would
                    // otherwise show results that were just discarded. Any other page is only
                    // refreshed.
                    SurveyApplication.DataObject.Cache.SurveyCalculationProject.ResetToIdenticalPointStep();
                    if (SurveyApplication.DataObject.NavigationPanel.CurrentLink ==
                        SurveyApplication.DataObject.NavigationPanel.CretateNetworkPlan ||
                        SurveyApplication.DataObject.NavigationPanel.CurrentLink ==
                        SurveyApplication.DataObject.NavigationPanel.DistributePoints ||
                        SurveyApplication.DataObject.NavigationPanel.CurrentLink ==
                        SurveyApplication.DataObject.NavigationPanel.GenerateReport)
                        SurveyApplication.DataObject.NavigationPanel.NavigateTo(
                            SurveyApplication.DataObject.NavigationPanel.Compute);
                    else
                        SurveyApplication.DataObject.WizardControl.ContentFrame.Refresh();
                    result = true;
                }
                else
                {
                    // Declining returns false, and every caller then cancels the cell edit, the
                    // role change or the point-type change.
                    result = false;
                }
            }

            if (result)
            {
                // ModifyingData runs for the current tab on every allowed edit, including when no
                // question was asked.
                InitModifyingData(CoordinateTabControl.SelectedIndex);
            }
            return result;
        }

        /// <summary>
        ///     Initializes the modifying data.
        /// </summary>
        /// <param name="tabItemIndex">Index of the tab item.</param>
        private void InitModifyingData(int tabItemIndex)
        {
            switch (tabItemIndex)
            {
                    // Planimetry fixpoints
                case (int) TabItems.PlanimetryFixPoint:
                    coordinateManageLayer.ModifyingData(SurveyFieldPointsTypeList.PlanimetryFixpoint);
                    break;

                    // PlanimetryNewpoints
                case (int) TabItems.PlanimetryNewPoint:
                    coordinateManageLayer.ModifyingData(SurveyFieldPointsTypeList.PlanimetryNewpoint);
                    break;

                    // PlanimetryMoveablepoints
                case (int) TabItems.PlanimetryMoveablePoint:
                    coordinateManageLayer.ModifyingData(SurveyFieldPointsTypeList.PlanimetryMoveablepoint);
                    break;

                    // Altimetry fixpoints
                case (int) TabItems.AltimetryFixPoint:
                    coordinateManageLayer.ModifyingData(SurveyFieldPointsTypeList.AltimetryFixpoint);
                    break;

                    // Altimetry Newpoints
                case (int) TabItems.AltimetryNewPoint:
                    coordinateManageLayer.ModifyingData(SurveyFieldPointsTypeList.AltimetryNewpoint);
                    break;

                    // Altimetry Moveablepoints
                case (int) TabItems.AltimetryMoveablePoint:
                    coordinateManageLayer.ModifyingData(SurveyFieldPointsTypeList.AltimetryMoveablepoint);
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        ///     Gets the selected data grid view fix point rows.
        /// </summary>
        /// <param name="selectedRows">The selected rows.</param>
        /// <returns></returns>
        private List<SurveyFieldPoint> GetSelectedDataGridViewRows(DataGridViewSelectedRowCollection selectedRows)
        {
            var result = new List<SurveyFieldPoint>();
            foreach (DataGridViewRow dataGridViewRow in selectedRows)
            {
                object dataBound = dataGridViewRow.DataBoundItem;
                var surveyFieldPoint = dataBound as SurveyFieldPoint;

                if (surveyFieldPoint == null)
                    throw new NullReferenceException("Unexpected item in the data grid selected rows.");

                result.Add(surveyFieldPoint);
            }
            // Get rows in reverse order
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Gets the selected data grid view moveable point rows.
        /// </summary>
        /// <param name="selectedRows">The selected rows.</param>
        /// <returns></returns>
        private List<SurveyMoveableFixpointMeasure> GetSelectedMoveableMeasureDataGridViewRows(DataGridViewSelectedRowCollection selectedRows)
        {
            var result = new List<SurveyMoveableFixpointMeasure>();
            foreach (DataGridViewRow dataGridViewRow in selectedRows)
            {
                object dataBound = dataGridViewRow.DataBoundItem;
                // Rows without a bound item are skipped here, unlike in the fix/new point variant.
                // A bound item of another type still throws.
                if (dataBound != null)
                {
                    var surveyFieldPoint = dataBound as SurveyMoveableFixpointMeasure;

                    if (surveyFieldPoint == null)
                        throw new NullReferenceException("Unexpected item in the data grid selected rows.");

                    result.Add(surveyFieldPoint);
                }
            }
            // Get rows in reverse order
            result.Reverse();
            return result;
        }

        /// <summary>
        ///     Ends the edit operation on data grid view.
        /// </summary>
        /// <param name="tabItem">The tab item.</param>
        private void EndEditOperationOnDataGridView(int tabItem)
        {
            // Indexes outside 0-5 are rejected here, before the switch runs. This includes -1 when
            // no tab is selected.
            if (!Enum.IsDefined(typeof (TabItems), tabItem))
                throw new ArgumentOutOfRangeException("item");
            switch (tabItem)
            {
                case (int) TabItems.PlanimetryFixPoint:
                    EndEditOperationOnDataGridView(PlanimetryFixPoints.dataGridMain, PlanimetryFixPoints);
                    break;
                case (int) TabItems.PlanimetryNewPoint:
                    EndEditOperationOnDataGridView(PlanimetryNewPoints.dataGridMain, PlanimetryNewPoints);
                    break;
                case (int) TabItems.PlanimetryMoveablePoint:
                    EndEditOperationOnDataGridView(
                        PlanimetryMoveablePoints.dataGridPlanimetryMoveablePoints,
                        PlanimetryMoveablePoints);
                    break;
                case (int) TabItems.AltimetryFixPoint:
                    EndEditOperationOnDataGridView(AltimetryFixPoints.dataGridMain, AltimetryFixPoints);
                    break;
                case (int) TabItems.AltimetryNewPoint:
                    EndEditOperationOnDataGridView(AltimetryNewPoints.dataGridMain, AltimetryNewPoints);
                    break;
                case (int) TabItems.AltimetryMoveablePoint:
                    EndEditOperationOnDataGridView(
                        AltimetryMoveablePoints.dataGridAltimetryMoveablePoints,
                        AltimetryMoveablePoints);
                    break;
                default:
                    throw new NotImplementedException(string.Format("No implementation for enum {0}", tabItem));
            }
        }

        /// <summary>
        ///     Ends the edit operation on data grid view.
        /// </summary>
        /// <param name="dataGridViewControl">The data grid view control.</param>
        /// <param name="containerControl">The container control.</param>
        /// <exception cref="System.ArgumentNullException">
        ///     dataGridViewControl;The data grid view control can not be
        ///     null.
        ///     or
        ///     containerControl;The container control can not be null.
        /// </exception>
        private static void EndEditOperationOnDataGridView([NotNull] DataGridView dataGridViewControl,
                                                           [NotNull] ContainerControl containerControl)
        {
            if (dataGridViewControl == null)
                throw new ArgumentNullException("dataGridViewControl");
            if (containerControl == null)
                throw new ArgumentNullException("containerControl");

            // Validate on the container pushes the current cell's value through validation.
            // EndEdit is called only when a cell is still in edit mode, because calling it
            // otherwise is unnecessary.
            containerControl.Validate();
            if (dataGridViewControl.IsCurrentCellInEditMode)
                dataGridViewControl.EndEdit();
        }

        /// <summary>
        ///     On the RenderCoordinate window has shown for the first time.
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnCoordinateContentRendered(object sender, EventArgs e)
        {
    
            try
            {
                // Index 0 is the tab that is already selected by default, so a selector pointing
                // at 0 takes the same path as no selector. Changing SelectedIndex in
                // InitializeContentOfDialog raises SelectionChanged, and that handler binds the
                // grid once IsLoaded is true.
                if(dialogContentSelector != null && dialogContentSelector.TabItemIndex != 0)
                {
                    InitializeContentOfDialog();
                }
                else if(CoordinateTabControl.SelectedIndex == (int)TabItems.PlanimetryFixPoint)
                {
                    BindToDataGridView((int)TabItems.PlanimetryFixPoint);
                }
                else if (CoordinateTabControl.SelectedIndex == (int)TabItems.AltimetryFixPoint)
                {
                    BindToDataGridView((int)TabItems.AltimetryFixPoint);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the Selected tab item changed in the dialog
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnCoordinateTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A selection of -1 or any index past the last tab is reset to the first tab. The
                // reassignment raises SelectionChanged again, and that nested call does the save
                // and the binding, so this call returns at once.
                if (CoordinateTabControl.SelectedIndex == -1 || CoordinateTabControl.SelectedIndex >
                                                                (int) TabItems.AltimetryMoveablePoint)
                {
                    CoordinateTabControl.SelectedIndex = (int) TabItems.PlanimetryFixPoint;
                    return;
                }

                // End the editing operation on the data grid, the unsaved changes can be saved.
                if (previousSelectedTabItemIndex != -1 && IsLoaded)
                {
                    EndEditOperationOnDataGridView(previousSelectedTabItemIndex);
                    SaveTabItemChanges(previousSelectedTabItemIndex);
                }

                // Save the selected tab index
                previousSelectedTabItemIndex = CoordinateTabControl.SelectedIndex;

                // Before the window is loaded, only the previous index is recorded, and binding is
                // left to OnCoordinateContentRendered.
                if (IsLoaded)
                {
                    // isTabItemLoading blocks re-entry. Binding moves focus to the tab item, which
                    // can raise SelectionChanged again while a bind is still running, and the
                    // finally blocks clear the flag even if binding throws.
                    if(CoordinateTabControl.SelectedIndex == (int)TabItems.PlanimetryFixPoint 
                            && isTabItemLoading == false)
                    {
                        try
                        {
                            isTabItemLoading = true;
                            BindToDataGridView((int)TabItems.PlanimetryFixPoint);
                        }
                        finally
                        {
                            isTabItemLoading = false;
                        }
                    }
                    if (CoordinateTabControl.SelectedIndex == (int) TabItems.PlanimetryNewPoint
                        && isTabItemLoading == false)
                    {
                        try
                        {
                            isTabItemLoading = true;
                            BindToDataGridView((int) TabItems.PlanimetryNewPoint);
                        }
                        finally
                        {
                            isTabItemLoading = false;
                        }
                    }
                    if (CoordinateTabControl.SelectedIndex == (int) TabItems.PlanimetryMoveablePoint
                        && isTabItemLoading == false)
                    {
                        try
                        {
                            isTabItemLoading = true;
                            BindToDataGridView((int)TabItems.PlanimetryMoveablePoint);
                        }
                        finally
                        {
                            isTabItemLoading = false;
                        }
                    }
                    if (CoordinateTabControl.SelectedIndex == (int) TabItems.AltimetryFixPoint
                        && isTabItemLoading == false)
                    {
                        try
                        {
                            isTabItemLoading = true;
                            BindToDataGridView((int)TabItems.AltimetryFixPoint);
                        }
                        finally
                        {
                            isTabItemLoading = false;
                        }
                    }
                    if (CoordinateTabControl.SelectedIndex == (int) TabItems.AltimetryNewPoint
                        && isTabItemLoading == false)
                    {
                        try
                        {
                            isTabItemLoading = true;
                            BindToDataGridView((int)TabItems.AltimetryNewPoint);
                        }
                        finally
                        {
                            isTabItemLoading = false;
                        }
                    }
                    if (CoordinateTabControl.SelectedIndex == (int)TabItems.AltimetryMoveablePoint
                        && isTabItemLoading == false)
                    {
                        try
                        {
                            isTabItemLoading = true;
                            BindToDataGridView((int)TabItems.AltimetryMoveablePoint);
                        }
                        finally
                        {
                            isTabItemLoading = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Saves the tab item changes.
        /// </summary>
        /// <param name="tabItemIndex">Index of the tab item.</param>
        private void SaveTabItemChanges(int tabItemIndex)
        {
            try
            {
                // Initialize the draw burst operation
                using (SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst())
                {
                    switch (tabItemIndex)
                    {
                        // Planimetry fixpoints
                        case (int)TabItems.PlanimetryFixPoint:
                            coordinateManageLayer.Save(SurveyFieldPointsTypeList.PlanimetryFixpoint);
                            break;

                        // PlanimetryNewpoints
                        case (int)TabItems.PlanimetryNewPoint:
                            coordinateManageLayer.Save(SurveyFieldPointsTypeList.PlanimetryNewpoint);
                            break;

                        // PlanimetryMoveablepoints
                        case (int)TabItems.PlanimetryMoveablePoint:
                            coordinateManageLayer.Save(SurveyFieldPointsTypeList.PlanimetryMoveablepoint);
                            break;

                        // Altimetry fixpoints
                        case (int)TabItems.AltimetryFixPoint:
                            coordinateManageLayer.Save(SurveyFieldPointsTypeList.AltimetryFixpoint);
                            break;

                        // Altimetry Newpoints
                        case (int)TabItems.AltimetryNewPoint:
                            coordinateManageLayer.Save(SurveyFieldPointsTypeList.AltimetryNewpoint);
                            break;

                        // Altimetry Moveablepoints
                        case (int)TabItems.AltimetryMoveablePoint:
                            coordinateManageLayer.Save(SurveyFieldPointsTypeList.AltimetryMoveablepoint);
                            break;

                        default:
                            throw new NotSupportedException();
                    }
                }   // end draw burst
            }

            catch (SurveyDataException sdEx)
            {
                ExceptionHandlingManager.ShowDataDialog(sdEx,
                                                        Properties.Resources.
                                                            ErrorUnsuitableDataCanNotSaveThem);
                return;
            }
        }

        /// <summary>
        ///     On the mouse button down in the planimetry Fixpoint data grid
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnPlanimetryFixPointsMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ContextMenuStripSettings(e, PlanimetryFixPoints.dataGridMain, false, true, true, true);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the mouse button down in the planimetry Newpoint data grid
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnPlanimetryNewPointsMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ContextMenuStripSettings(e, PlanimetryNewPoints.dataGridMain, true, true, false, true);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the mouse button down in the planimetry Moveable point data grid
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnPlanimetryMoveablePointsMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ContextMenuStripSettings(e, PlanimetryMoveablePoints.dataGridPlanimetryMoveablePoints, true, false, true, true);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the mouse button down in the altimetry fix point data grid
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnAltimetryFixPointsMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ContextMenuStripSettings(e, AltimetryFixPoints.dataGridMain, false, true, true, false);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the mouse button down in the altimetry new point data grid
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnAltimetryNewPointsMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ContextMenuStripSettings(e, AltimetryNewPoints.dataGridMain, true, true, false, false);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the mouse button down in the altimetry moveable point data grid
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnAltimetryMoveablePointsMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                ContextMenuStripSettings(e, AltimetryMoveablePoints.dataGridAltimetryMoveablePoints, true, false, true, false);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the menu item set the fix point is clicked
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnMenuItemSetFixPointClicked(object sender, EventArgs e)
        {
            try
            {
                if (ContinueModifyingData() == false)
                {
                    return;
                }

                // A tab with no matching case here (the fix-point tabs) does nothing after the
                // question has been asked. This handler only catches the fix-compatibility
                // exception.
                int currentTabItemIndex = CoordinateTabControl.SelectedIndex;

                try
                {
                    switch (currentTabItemIndex)
                    {
                        case (int) TabItems.PlanimetryNewPoint:
                            var planiNewPoints = GetSelectedDataGridViewRows(PlanimetryNewPoints.dataGridMain.SelectedRows);
                            coordinateManageLayer.SetPlaniNewToFixpoint(planiNewPoints);
                            break;
                        case (int)TabItems.PlanimetryMoveablePoint:
                            var planiMoveablePoints = GetSelectedMoveableMeasureDataGridViewRows(
                                PlanimetryMoveablePoints.dataGridPlanimetryMoveablePoints.SelectedRows);
                            coordinateManageLayer.SetPlaniMoveToFixpoint(planiMoveablePoints);
                            break;
                        case (int) TabItems.AltimetryNewPoint:
                            var altiNewPoints = GetSelectedDataGridViewRows(AltimetryNewPoints.dataGridMain.SelectedRows);
                            coordinateManageLayer.SetAltiNewToFixpoint(altiNewPoints);
                            break;
                        case (int)TabItems.AltimetryMoveablePoint:
                            var altiMoveablePoints = GetSelectedMoveableMeasureDataGridViewRows(
                                AltimetryMoveablePoints.dataGridAltimetryMoveablePoints.SelectedRows);
                            coordinateManageLayer.SetAltiMoveToFixpoint(altiMoveablePoints);
                            break;
                    }
                }
                catch(FieldPointNotFixCompatibleException exception)
                {
                    System.Windows.MessageBox.Show(exception.Message, Properties.Resources.FieldPointNotCompatible, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the menu item set the move point is clicked
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnMenuItemSetMoveablePointClicked(object sender, EventArgs e)
        {
            try
            {
                if (ContinueModifyingData() == false)
                {
                    return;
                }

                int currentTabItemIndex = CoordinateTabControl.SelectedIndex;
                try
                {

                    // Moveable-point tabs are not handled here, because their menu hides this
                    // item. Any SurveyDataException is shown as a warning.
                    switch (currentTabItemIndex)
                    {
                        case (int) TabItems.PlanimetryFixPoint:
                            var planiFixPoints = GetSelectedDataGridViewRows(PlanimetryFixPoints.dataGridMain.SelectedRows);
                            coordinateManageLayer.SetPlaniFixToMovepoint(planiFixPoints);
                            break;
                        case (int) TabItems.PlanimetryNewPoint:
                            var planiNewPoints = GetSelectedDataGridViewRows(PlanimetryNewPoints.dataGridMain.SelectedRows);
                            coordinateManageLayer.SetPlaniNewToMovepoint(planiNewPoints);
                            break;
                        case (int) TabItems.AltimetryFixPoint:
                            var altiFixPoints = GetSelectedDataGridViewRows(AltimetryFixPoints.dataGridMain.SelectedRows);
                            coordinateManageLayer.SetAltiFixToMovepoint(altiFixPoints);
                            break;
                        case (int) TabItems.AltimetryNewPoint:
                            var altiNewPoints = GetSelectedDataGridViewRows(AltimetryNewPoints.dataGridMain.SelectedRows);
                            coordinateManageLayer.SetAltiNewToMovepoint(altiNewPoints);
                            break;
                    }    
                }
                catch (SurveyDataException ex)
                {
                    System.Windows.MessageBox.Show(ex.Message, Properties.Resources.FieldPointNotCompatible, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the menu item set the new point is clicked
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnMenuItemSetNewPointClicked(object sender, EventArgs e)
        {
            try
            {
                if (ContinueModifyingData() == false)
                {
                    return;
                }
                // Unlike the other two role handlers, this one has no separate warning catch, so
                // every failure goes to the generic exception dialog.
                switch (CoordinateTabControl.SelectedIndex)
                {
                    case (int) TabItems.PlanimetryFixPoint:
                        var planiFixPoints = GetSelectedDataGridViewRows(PlanimetryFixPoints.dataGridMain.SelectedRows);
                        coordinateManageLayer.SetPlaniFixToNewpoint(planiFixPoints);
                        break;
                    case (int)TabItems.PlanimetryMoveablePoint:
                        var planiMoveablePoints = GetSelectedMoveableMeasureDataGridViewRows(
                            PlanimetryMoveablePoints.dataGridPlanimetryMoveablePoints.SelectedRows);
                        coordinateManageLayer.SetPlaniMoveToNewpoint(planiMoveablePoints);
                        break;
                    case (int) TabItems.AltimetryFixPoint:
                        var altiFixPoints = GetSelectedDataGridViewRows(AltimetryFixPoints.dataGridMain.SelectedRows);
                        coordinateManageLayer.SetAltiFixToNewpoint(altiFixPoints);
                        break;
                    case (int)TabItems.AltimetryMoveablePoint:
                        var altiMoveablePoints = GetSelectedMoveableMeasureDataGridViewRows(
                            AltimetryMoveablePoints.dataGridAltimetryMoveablePoints.SelectedRows);
                        coordinateManageLayer.SetAltiMoveToNewpoint(altiMoveablePoints);
                        break;
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the cell begin edit in the altimetry moveable point data grid table
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnAltimetryMoveablePointsCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                e.Cancel = !ContinueModifyingData();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the cell begin edit in the Altimetry Newpoint data grid table
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnAltimetryNewPointsCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                e.Cancel = !ContinueModifyingData();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the cell begin edit in the Altimetry fix point data grid table
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnAltimetryFixPointsCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                e.Cancel = !ContinueModifyingData();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the cell begin edit in the planimetry moveable point data grid table
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnPlanimetryMoveablePointsCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                e.Cancel = !ContinueModifyingData();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the cell begin edit in the planimetry Newpoints data grid table
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnPlanimetryNewPointsCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                e.Cancel = !ContinueModifyingData();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the cell begin edit in the planimetry fix point data grid table
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnPlanimetryFixPointsCellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            try
            {
                e.Cancel = !ContinueModifyingData();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        /// <summary>
        ///     On the FieldPointType changed change the cellbeginedit handler event
        /// </summary>
        /// <param name="sender">Object which set the trigger</param>
        /// <param name="e">Event param</param>
        private void OnFieldPointTypeChange(object sender, CancelEventArgs e)
        {
            try
            {
                // A cancelled point-type change leaves the type unchanged when the user declines
                // to reset existing results.
                e.Cancel = !ContinueModifyingData();
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        ///     On the RenderCoordinate window is closing
        /// </summary>
        /// <param name="e">Event param</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
            // The edit is committed before saving, so a value still being typed in a cell is
            // included in the save. base.OnClosing runs first, and the save does not check
            // e.Cancel.
            EndEditOperationOnDataGridView(CoordinateTabControl.SelectedIndex);
            SaveTabItemChanges(CoordinateTabControl.SelectedIndex);

            // The moveable-point session cache is reset only when moveable points were actually
            // changed in this dialog.
            if (coordinateManageLayer.IsMoveablePointsModified)
            {
                SurveyApplication.DataObject.Cache.SurveyCalculationProject.ResetMoveablePointSessionCache();
            }
        }

        #region command handling

        /// <summary>
        ///     Handles the Cancel button click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">Event arguments.</param>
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
        /// Handles the Help button click event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">Event arguments.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyCoordinate);
            }
            catch (Exception ex)
            {
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }
        #endregion command handling

        #region private methods

        /// <summary>
        /// Initializes the content of dialog.
        /// </summary>
        private void InitializeContentOfDialog()
        {
            // Indexes at or past the tab count are ignored, so an out-of-range selector leaves the
            // default tab selected.
            if(dialogContentSelector.TabItemIndex < CoordinateTabControl.Items.Count)
            {
                if(((TabItem)CoordinateTabControl.Items[dialogContentSelector.TabItemIndex]).IsEnabled)
                {
                    CoordinateTabControl.SelectedIndex = dialogContentSelector.TabItemIndex;
                }
                else
                {
                    // Planimetry and altimetry tabs sit three apart (0-2 and 3-5), so adding or
                    // subtracting 3 gives the same point role in the other group. For example, a
                    // disabled tab 1 (planimetry new points) falls back to 4 (altimetry new
                    // points), and tab 5 falls back to 2.
                    List<int> checkTabItemIndexes = new List<int>()
                    {
                        dialogContentSelector.TabItemIndex + 3, // following planimetry or altimetry tab
                        dialogContentSelector.TabItemIndex - 3  // previous planimetry or altimetry tab
                    };
                    
                    // Find a index inside the valid range of tab indexes
                    int validTabIndex = checkTabItemIndexes.Find(x => x >= 0 && 
                        x < CoordinateTabControl.Items.Count);

                    // Find returns 0 when neither candidate is in range, so with six tabs it
                    // always finds one of the two candidates. If the fallback tab is also
                    // disabled, the selection stays where it was.
                    if(((TabItem)CoordinateTabControl.Items[validTabIndex]).IsEnabled)
                    {
                        CoordinateTabControl.SelectedIndex = validTabIndex;
                    }
                }
            }
        }

        /// <summary>
        ///     Binds to data grid view.
        /// </summary>
        /// <param name="tabItemIndex">Index of the tab item.</param>
        private void BindToDataGridView(int tabItemIndex)
        {
            switch ((TabItems) tabItemIndex)
            {
                case TabItems.PlanimetryFixPoint:
                    SetDataGridViewSource(PlanimetryFixPoints.dataGridMain,
                                          coordinateManageLayer.PlanimetryFixPoints);
                    SetFocusToCancelButton(TabItemPlanimetryFixPoint);
                    break;

                case TabItems.PlanimetryNewPoint:
                    SetDataGridViewSource(PlanimetryNewPoints.dataGridMain,
                                          coordinateManageLayer.PlanimetryNewPoints);
                    SetFocusToCancelButton(TabItemPlanimetryNewPoint);
                    break;

                case TabItems.PlanimetryMoveablePoint:
                    SetDataGridViewSource(
                        PlanimetryMoveablePoints.dataGridPlanimetryMoveablePoints,
                        coordinateManageLayer.PlanimetryMovePoints);
                    SetFocusToCancelButton(TabItemPlanimetryMoveablePoint);
                    break;

                case TabItems.AltimetryFixPoint:
                    SetDataGridViewSource(AltimetryFixPoints.dataGridMain,
                                          coordinateManageLayer.AltimetryFixPoints);
                    SetFocusToCancelButton(TabItemAltimetryFixPoint);
                    break;

                case TabItems.AltimetryNewPoint:
                    SetDataGridViewSource(AltimetryNewPoints.dataGridMain,
                                          coordinateManageLayer.AltimetryNewPoints);
                    SetFocusToCancelButton(TabItemAltimetryNewPoint);
                    break;

                case TabItems.AltimetryMoveablePoint:
                    SetDataGridViewSource(
                        AltimetryMoveablePoints.dataGridAltimetryMoveablePoints,
                        coordinateManageLayer.AltimetryMovePoints);
                    SetFocusToCancelButton(TabItemAltimetryMoveablePoint);
                    break;
            }
        }

        /// <summary>
        ///     Sets the focus to the dialog cancel button.
        /// </summary>
        /// <param name="tabItem">The tab item.</param>
        private void SetFocusToCancelButton(TabItem tabItem)
        {
            // Focus moves to the Close button first, then to the tab, which takes focus away from
            // the hosted grid.
            CancelButton.Focus();
            if (tabItem != null)
                tabItem.Focus();
        }

        /// <summary>
        ///     Sets the data grid view source.
        /// </summary>
        /// <param name="dataGridViewSurveyCustom">The data grid view survey custom.</param>
        /// <param name="dataSource">The data source.</param>
        private void SetDataGridViewSource(DataGridViewSurveyCustom dataGridViewSurveyCustom, object dataSource)
        {
            dataGridViewSurveyCustom.DataSource = dataSource;

            // Rows are highlighted from the selector only on the first grid bound after opening.
            // Later binds keep the grid's own selection.
            if (preselectDataGridViewRowsFirstTime)
            {
                SelectDataGridViewRows(dataGridViewSurveyCustom);
                preselectDataGridViewRowsFirstTime = false;
            }
        }

        /// <summary>
        ///     Selects the rows in a data grid view.
        /// </summary>
        /// <param name="dataGridViewSurveyCustom">The data grid view survey custom.</param>
        private void SelectDataGridViewRows(DataGridViewSurveyCustom dataGridViewSurveyCustom)
        {
            if (dialogContentSelector != null && dialogContentSelector.ElementsToHighlight != null &&
                dialogContentSelector.ElementsToHighlight.Count > 0)
            {
                dataGridViewSurveyCustom.SelectRows(dialogContentSelector.ElementsToHighlight);
            }
        }
        #endregion private methods

        /// <summary>
        ///     The tab items of the dialog
        /// </summary>
        private enum TabItems
        {
            /// <summary>
            /// These values must match the order of the tabs in the XAML, because SelectedIndex is
            /// compared with and cast to this enum. Planimetry uses 0-2 and altimetry uses 3-5,
            /// three apart.
            /// </summary>
            PlanimetryFixPoint = 0,
            PlanimetryNewPoint = 1,
            PlanimetryMoveablePoint = 2,
            AltimetryFixPoint = 3,
            AltimetryNewPoint = 4,
            AltimetryMoveablePoint = 5
        }
    }
}
