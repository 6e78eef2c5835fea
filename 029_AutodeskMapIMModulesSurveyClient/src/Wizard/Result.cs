/*
 * Shows the results of a survey calculation in a WPF window with four tabs: measurements, moveable
 * point results, calculated coordinates and distributed coordinates. Each tab hosts a WinForms
 * DataGridView whose data is loaded only the first time the tab is shown, through a cancellable
 * status form that runs a background job and stores the result in a field the grid binds to. The
 * first load is started from ContentRendered, and later loads come from tab selection changes
 * behind a reentrancy flag. Right-click context menus, built in code, can highlight selected rows'
 * features in the graphic, open the measurement dialog, or narrow the measurement grid to a
 * sub-selection that the filter checkbox can undo.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using WinForms = System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard
{
    using Exception = System.Exception;
	namespace Dialogs
	{
		internal partial class Result : Window, System.ComponentModel.INotifyPropertyChanged
		{
			/// <summary>
			/// Upper limit on selected rows for every "show in graphic" menu handler, counted in
			/// rows and not in feature IDs: with 51 rows selected a message is shown and nothing is
			/// highlighted, while 50 rows go ahead.
			/// </summary>
			private const int MAXROWSHOWINGRAPHIC = 50;

			/// <summary>
			/// These values are compared with ResultTabControl.SelectedIndex and with the
			/// selector's TabItemIndex, so their order must match the order of the tabs: 0
			/// measurements, 1 moveable points, 2 calculated coordinates, 3 distributed
			/// coordinates.
			/// </summary>
			private enum TabItems
			{
				MeasurementsResult,
				MoveablePointResults,
				CalculatedCoordinated,
				DistributedCoordinates
			}

			/// <summary>
			/// Chooses the tab that opens first (TabItemIndex) and the rows to preselect
			/// (ElementsToHighlight). It may be null, and both places that read it check for that.
			/// </summary>
			private readonly DialogContentSelector dialogContentSelector;
			/// <summary>
			/// Starts true and is only ever cleared, by SetNewSelection, so once the user builds a
			/// sub-selection the caller's highlight rows are no longer reselected when a grid
			/// finishes binding.
			/// </summary>
			private bool preselectDataGridViewRows = true;
			private PointNumbers pointNumbers = null;

			#region Members

			/// <summary>
			/// Cached result collections, one per tab. Null means not loaded yet, or the load was
			/// cancelled. BindToDataGridView loads a collection only while its field is null.
			/// </summary>
			private Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyMeasureBaseElements surveyMeasureBaseElements;
			private Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyMoveableFixpointMeasures surveyMoveableFixpointMeasures;
			private Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyCalculationPoints surveyCalculationPoints;
			private Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyDistributedInfos surveyDistributedInfos;
			/// <summary>
			/// Reentrancy guard for OnResultTabControlSelectionChanged. It is true while a tab's
			/// data is being bound, so a nested selection change that arrives during that load is
			/// ignored.
			/// </summary>
			private bool isTabItemLoading = false;
		
			#endregion

			#region context menu

			/// <summary>
			/// The menus are WinForms strips because the grids are WinForms DataGridViews. Each
			/// strip is attached to its grid in that grid's right-click handler.
			/// </summary>
			private WinForms.ContextMenuStrip contextMenuStripMeasurement;
			private WinForms.ToolStripMenuItem menuItemShowStationMeasurement;
			private WinForms.ToolStripMenuItem menuItemShowInGraphicMeasurement;
			private WinForms.ToolStripMenuItem menuItemNewSelectionMeasurement;
			private WinForms.ToolStripMenuItem menuItemRemoveSelectionMeasurement;

			private WinForms.ContextMenuStrip contextMenuStripMoveablePoints;
			private WinForms.ToolStripMenuItem menuItemShowInGraphicMoveablePoints;

			private WinForms.ContextMenuStrip contextMenuStripCalculatedCoordinate;
			private WinForms.ToolStripMenuItem menuItemShowInGraphicCalculatedCoordinate;

			private WinForms.ContextMenuStrip contextMenuStripDistributedCoordinate;
			private WinForms.ToolStripMenuItem menuItemShowInGraphicDistributedCoordinate;

			#endregion



			/// <summary>
			/// InitializeComponent must run first because both the menu setup and the handler
			/// registration use named controls. The menus are built before the grid handlers are
			/// hooked, since those handlers change the menu items.
			/// </summary>
			internal Result(DialogContentSelector dialogContentSelector)
			{
				InitializeComponent();

				Icon = SurveyApplication.SurveyIcon;
				// The locator is created with the document's database connection and this window,
				// and it is not kept in a field, so any effect it has comes from its constructor.
				new FormLocator((System.Data.IDbConnection) SurveyApplication.DataObject.Document.Connection, this, "", true);

				InitializeContextMenuStrip();
				RegisterDataGridViewHandlers();

				// Stored after the handlers are registered; that is enough because the selector is
				// read only when ContentRendered or a binding completes, both after construction.
				this.dialogContentSelector = dialogContentSelector;
			}

			#region Properties

			/// <summary>
			/// Resolves the shared SurveyApplication through the weak singleton on every access
			/// instead of holding a reference in this window.
			/// </summary>
			private SurveyApplication SurveyApplication
			{
				get { return WeakSingleton<SurveyApplication>.Instance; }
			}

			/// <summary>
			/// Setting this raises PropertyChanged("PointNumbers") so that bindings on this window
			/// pick up the new value.
			/// </summary>
			public PointNumbers PointNumbers
			{
				get { return pointNumbers; }
				set
				{
					pointNumbers = value;
					OnPropertyChanged("PointNumbers");
				}
			}

			#endregion

			#region PropertyChanged
			public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

			// Create the OnPropertyChanged method to raise the event
			protected virtual void OnPropertyChanged(string strPropertyName)
			{
				// With no subscribers the event is null and nothing is raised.
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(strPropertyName));
				}
			}
			#endregion

			#region private methods

			/// <summary>
			/// Builds the four context menus: four items for the measurement grid and one "show in
			/// graphic" item for each other grid. The Visible and Enabled values set here are only
			/// starting values; the mouse-down handlers reset them on every right-click.
			/// </summary>
			private void InitializeContextMenuStrip()
			{
				contextMenuStripMeasurement = new WinForms.ContextMenuStrip();

				menuItemShowStationMeasurement = new WinForms.ToolStripMenuItem();
				menuItemShowInGraphicMeasurement = new WinForms.ToolStripMenuItem();
				menuItemNewSelectionMeasurement = new WinForms.ToolStripMenuItem();
				menuItemRemoveSelectionMeasurement = new WinForms.ToolStripMenuItem();

				contextMenuStripMeasurement.Items.AddRange(new WinForms.ToolStripItem[]
				                                          	{
				                                          		menuItemShowStationMeasurement,
				                                          		menuItemShowInGraphicMeasurement,
				                                          		menuItemNewSelectionMeasurement,
				                                          		menuItemRemoveSelectionMeasurement
				                                          	});

				// 
				// menuItemShowStation
				// 
				menuItemShowStationMeasurement.Text = Properties.Resources.ResultShowStation;
				menuItemShowStationMeasurement.Visible = true;
				menuItemShowStationMeasurement.Click += OnMenuItemShowStationMeasurementClicked;
				// 
				// menuItemShowInGraphic
				// 
				menuItemShowInGraphicMeasurement.Text = Properties.Resources.ResultShowInGraphic;
				menuItemShowInGraphicMeasurement.Visible = true;
				menuItemShowInGraphicMeasurement.Click += OnMenuItemShowInGraphicMeasurementClicked;
				// 
				// menuItemNewSelection
				// 
				menuItemNewSelectionMeasurement.Text = Properties.Resources.ResultNewSelection;
				menuItemNewSelectionMeasurement.Visible = true;
				menuItemNewSelectionMeasurement.Click += OnMenuItemNewSelectionMeasurementClicked;
				// 
				// menuItemRemoveSelection
				// 
				menuItemRemoveSelectionMeasurement.Text = Properties.Resources.ResultRemoveSelection;
				menuItemRemoveSelectionMeasurement.Visible = true;
				// Enabled on this item tracks whether a sub-selection is active: SetFilter turns
				// it on and RemoveFilter turns it off, and its click handler checks it.
				menuItemRemoveSelectionMeasurement.Click += OnMenuItemRemoveSelectionMeasurementClicked;

				//moveable points
				contextMenuStripMoveablePoints = new WinForms.ContextMenuStrip();
				menuItemShowInGraphicMoveablePoints = new WinForms.ToolStripMenuItem();
				contextMenuStripMoveablePoints.Items.AddRange(new WinForms.ToolStripItem[] {menuItemShowInGraphicMoveablePoints});
				menuItemShowInGraphicMoveablePoints.Text = Properties.Resources.ResultShowInGraphic;
				menuItemShowInGraphicMoveablePoints.Visible = true;
				menuItemShowInGraphicMoveablePoints.Click += OnMenuItemShowInGraphicMoveablePointClicked;


				//calculated coordinates
				contextMenuStripCalculatedCoordinate = new WinForms.ContextMenuStrip();
				menuItemShowInGraphicCalculatedCoordinate = new WinForms.ToolStripMenuItem();
				contextMenuStripCalculatedCoordinate.Items.AddRange(new WinForms.ToolStripItem[] {menuItemShowInGraphicCalculatedCoordinate});
				menuItemShowInGraphicCalculatedCoordinate.Text = Properties.Resources.ResultShowInGraphic;
				menuItemShowInGraphicCalculatedCoordinate.Visible = true;
				menuItemShowInGraphicCalculatedCoordinate.Click += OnMenuItemShowInGraphicCalculatedCoordinateClicked;


				// distributed coordinates
				contextMenuStripDistributedCoordinate = new WinForms.ContextMenuStrip();
				menuItemShowInGraphicDistributedCoordinate = new WinForms.ToolStripMenuItem();
				contextMenuStripDistributedCoordinate.Items.AddRange(new WinForms.ToolStripItem[] {menuItemShowInGraphicDistributedCoordinate});
				menuItemShowInGraphicDistributedCoordinate.Text = Properties.Resources.ResultShowInGraphic;
				menuItemShowInGraphicDistributedCoordinate.Visible = true;
				menuItemShowInGraphicDistributedCoordinate.Click += OnMenuItemShowInGraphicDistributedCoordinateClicked;
			}
			
			/// <summary>
			/// ContentRendered starts the first load, SelectionChanged loads the other tabs on
			/// demand, and each grid's MouseDown prepares that grid's menu before it opens.
			/// </summary>
			private void RegisterDataGridViewHandlers()
			{
				ContentRendered += OnResultContentRendered;
				// Tab changes drive the lazy loading through BindToDataGridView.
				ResultTabControl.SelectionChanged += OnResultTabControlSelectionChanged;
					//changed OnShown to ContentRendered for MINT-15993/MINT-16661
				ResultMeasurement.dataGridMeasurement.MouseDown += OnDataGridMeasurementMouseDown;
				ResultMoveablePoint.dataGridMoveablePointResults.MouseDown += OnDataGridMoveablePointMouseDown;
				ResultCalculatedCoordinates.dataGridCalculatedCoordinates.MouseDown += OnDataGridCalculatedCoordinateMouseDown;
				ResultDistributedCoordinates.dataGridDistributedCoordinates.MouseDown += OnDataGridDistributedCoordinateMouseDown;
			}

			/// <summary>
			/// Replaces the cached measurement collection with the user's subset and binds it
			/// directly, bypassing BindToDataGridView. Because the field now holds the subset,
			/// ResetMeasurementsSelection must null it to get the full list back.
			/// </summary>
			private void SetNewSelection(Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyMeasureBaseElements surveyMeasureBaseElements)
			{
				preselectDataGridViewRows = false;
				this.surveyMeasureBaseElements = surveyMeasureBaseElements;
				ResultMeasurement.dataGridMeasurement.DataSource = this.surveyMeasureBaseElements;
				SetFilter();
			}

			/// <summary>
			/// While a subset is shown, the filter checkbox is checked and enabled and the
			/// remove-selection item is enabled. Unchecking the box is the user's way back to the
			/// full list.
			/// </summary>
			private void SetFilter()
			{
				CheckBoxSelectedMeasuresFilter.IsChecked = true;
				CheckBoxSelectedMeasuresFilter.IsEnabled = true;
				menuItemRemoveSelectionMeasurement.Enabled = true;
			}

			/// <summary>
			/// Counterpart of SetFilter, used when the full list is bound: the checkbox is
			/// unchecked and disabled, so it cannot be clicked until a new subset exists.
			/// </summary>
			private void RemoveFilter()
			{
				CheckBoxSelectedMeasuresFilter.IsChecked = false;
				CheckBoxSelectedMeasuresFilter.IsEnabled = false;
				menuItemRemoveSelectionMeasurement.Enabled = false;
			}

			private void InitializeContentOfDialog()
			{
				//dialogContentSelector.TabItemIndex defines, which element will be highlighted.
				//If Tab index is zero Frame::OnReallyActivate will be fired 
				//               therefore it must be prevented leading MeasurementsDlg::OnInitialized
				//               resets the previously selected data
				ResultTabControl.SelectedIndex = dialogContentSelector.TabItemIndex; //this automatically calls OnResultTabControlSelectionChanged
			}
	
			/// <summary>
			/// Each case runs only when its grid has no DataSource, so returning to a tab does not
			/// reload it. A cancelled load leaves the field null, so the load is tried again the
			/// next time the tab is shown. An empty result stays cached but is never bound, so no
			/// further load is tried for that tab.
			/// </summary>
			private void BindToDataGridView(int tabItemIndex)
			{
				switch (tabItemIndex)
				{
					case (int) TabItems.MeasurementsResult:

						if (ResultMeasurement.dataGridMeasurement.DataSource == null)
						{
							// Only the measurement tab can be unbound after a subset was shown,
							// through ResetMeasurementsSelection. Reaching this point means the
							// full list is about to be bound, so the filter controls are reset.
							RemoveFilter();
							if (surveyMeasureBaseElements == null)
							{
								LoadSurveyMeasureBaseElements(true);
							}

							if (surveyMeasureBaseElements != null && surveyMeasureBaseElements.Count > 0)
							{
								// Set the focus after the Data succesfully bound to the DataGridView
								ResultMeasurement.dataGridMeasurement.DataBindingComplete +=
									(sender, e) => { SelectDataGridViewRows(ResultMeasurement.dataGridMeasurement); };
								// Assigning DataSource triggers binding, which raises
								// DataBindingComplete. The subscription above has to come before
								// this line so that SelectDataGridViewRows runs after the rows
								// exist.
								ResultMeasurement.dataGridMeasurement.DataSource = surveyMeasureBaseElements;
							}
							// Runs even when nothing was bound, for example after a cancelled load
							// or an empty result.
							SetFocusToCancelButton(TabItemMeasurementResults);
						}
	
						break;
					case (int) TabItems.MoveablePointResults:
						if (ResultMoveablePoint.dataGridMoveablePointResults.DataSource == null)
						{
							if (surveyMoveableFixpointMeasures == null)
							{
								LoadSurveyMoveableFixpointMeasures(true);
							}
							
							// Same steps as the measurement case, but without the filter reset,
							// because only the measurement grid supports sub-selections.
							if (surveyMoveableFixpointMeasures != null && surveyMoveableFixpointMeasures.Count > 0)
							{
								// Set the focus after the Data succesfully bound to the DataGridView
								ResultMoveablePoint.dataGridMoveablePointResults.DataBindingComplete += delegate { SelectDataGridViewRows(ResultMoveablePoint.dataGridMoveablePointResults); };
								ResultMoveablePoint.dataGridMoveablePointResults.DataSource = surveyMoveableFixpointMeasures;
							}
							SetFocusToCancelButton(TabItemMoveablePointResults);
						}
						break;
					case (int) TabItems.CalculatedCoordinated:
						if (ResultCalculatedCoordinates.dataGridCalculatedCoordinates.DataSource == null)
						{
							if (surveyCalculationPoints == null)
							{
								LoadSurveyCalculationPoints(true);
							}

							if (surveyCalculationPoints != null && surveyCalculationPoints.Count > 0)
							{
								// Set the focus after the Data succesfully bound to the DataGridView
								ResultCalculatedCoordinates.dataGridCalculatedCoordinates.DataBindingComplete += delegate { SelectDataGridViewRows(ResultCalculatedCoordinates.dataGridCalculatedCoordinates); };
								ResultCalculatedCoordinates.dataGridCalculatedCoordinates.DataSource = surveyCalculationPoints;
							}
							SetFocusToCancelButton(TabItemCalculatedCoordinates);
						}
						break;
					case (int) TabItems.DistributedCoordinates:
						if (ResultDistributedCoordinates.dataGridDistributedCoordinates.DataSource == null)
						{
							if (surveyDistributedInfos == null)
							{
								LoadSurveyDistributions(true);
							}

							if (surveyDistributedInfos != null && surveyDistributedInfos.Count > 0)
							{
								// Set the focus after the Data succesfully bound to the DataGridView
								ResultDistributedCoordinates.dataGridDistributedCoordinates.DataBindingComplete += delegate { SelectDataGridViewRows(ResultDistributedCoordinates.dataGridDistributedCoordinates); };
								ResultDistributedCoordinates.dataGridDistributedCoordinates.DataSource = surveyDistributedInfos;
							}
							SetFocusToCancelButton(TabItemDistributedCoordinates);
						}
						break;
				}
			}

			/// <summary>
			/// The cancel button receives focus first and then the tab item, so the tab item ends
			/// up focused. With a null tab item, focus stays on the cancel button.
			/// </summary>
			private void SetFocusToCancelButton(TabItem tabItem)
			{
				CancelButton.Focus();
				if (tabItem != null)
				{
					tabItem.Focus();
				}
			}

			/// <summary>
			/// Highlights rows only when four things hold: the tab being bound is the one the
			/// selector named, the user has not made a sub-selection, and the highlight list exists
			/// and is non-empty. For example, with TabItemIndex 2, binding the measurement grid on
			/// tab 0 selects nothing because 0 differs from 2.
			/// </summary>
			private void SelectDataGridViewRows(DataGridViewSurveyCustom dataGridViewSurveyCustom)
			{
				// To highlight the data in data grid view SelectRows(itemsToHighlight); must be fired after the Data is bound
				if (dialogContentSelector != null &&
					ResultTabControl.SelectedIndex == dialogContentSelector.TabItemIndex &&
					preselectDataGridViewRows &&
					dialogContentSelector.ElementsToHighlight != null &&
					dialogContentSelector.ElementsToHighlight.Count > 0)
				{
					dataGridViewSurveyCustom.SelectRows(dialogContentSelector.ElementsToHighlight);
				}
			}

			/// <summary>
			/// Collects the bound items of the selected rows, in the order of the SelectedRows
			/// collection, and skips rows that have no bound item.
			/// </summary>
			private List<SurveyMeasureBaseElement> GetSelectedDataGridViewRows(WinForms.DataGridViewSelectedRowCollection selectedRows)
			{
				List<SurveyMeasureBaseElement> surveyMeasureBaseElementList = new List<SurveyMeasureBaseElement>();
				foreach (WinForms.DataGridViewRow dataGridViewRow in selectedRows)
				{
					if (dataGridViewRow.DataBoundItem != null)
						surveyMeasureBaseElementList.Add(dataGridViewRow.DataBoundItem as SurveyMeasureBaseElement);
				}
				return surveyMeasureBaseElementList;
			}

			
			/// <summary>
			/// With a status form, the background job fills the field, and cancelling sets the
			/// field to null. Without a form, the load runs on the calling thread, and a
			/// LoadLayerObjectsException is shown as a message that leaves the field as it was.
			/// Every caller in this class passes true.
			/// </summary>
			private void LoadSurveyMeasureBaseElements(bool loadWithStatusForm)
			{
				if (loadWithStatusForm)
				{
					BackgroundJob<object> bj = LoadSurveyMeasureBaseElementsBackgroundJob;
					var loadMeasureBaseElementsForm = StatusForm<object>.CreateContinuousForm(bj);
					// The project is read on the UI thread and handed to the job as parameters[0],
					// so this array's order must match the cast in the job.
					loadMeasureBaseElementsForm.Parameters = new object[] {SurveyApplication.DataObject.Cache.SurveyCalculationProject};
					loadMeasureBaseElementsForm.CancelButtonEnabled = true;
					// Cancelling aborts the job's thread. The Cancel branch below then sets the
					// field to null, so a partly assigned result is never bound.
					loadMeasureBaseElementsForm.AbortThreadOnCancel = true;
					loadMeasureBaseElementsForm.ShowDialog();

					if (loadMeasureBaseElementsForm.DialogResult == WinForms.DialogResult.Cancel)
					{
						surveyMeasureBaseElements = null;
						return;
					}
				}
				else
				{
					try
					{
						surveyMeasureBaseElements =
							new Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyMeasureBaseElements(
								SurveyApplication.DataObject.TBConnection,
								SurveyApplication.DataObject.Cache.SurveyCalculationProject);
					}
					catch (LoadLayerObjectsException e)
					{
						MessageBox.Show(e.Message, Properties.Resources.TBSurveyError, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					}
				}
			}

			/// <summary>
			/// Runs under the status form and writes the cached field directly instead of returning
			/// a value. The caller reads that field once ShowDialog returns.
			/// </summary>
			private void LoadSurveyMeasureBaseElementsBackgroundJob(IStatusDisplay progressForm, params object[] parameters)
			{
				var surveyCalculationProject = (SurveyCalculationProject) parameters[0];
				progressForm.Status = Properties.Resources.WaitWhileLoadingSurveyMeasureBaseElements;
				surveyMeasureBaseElements = new Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyMeasureBaseElements(SurveyApplication.DataObject.TBConnection, surveyCalculationProject);
			}



			/// <summary>
			/// Same two-path pattern as LoadSurveyMeasureBaseElements, except the collection is
			/// built from the project's moveable point session FID instead of the project object.
			/// </summary>
			private void LoadSurveyMoveableFixpointMeasures(bool loadWithStatusForm)
			{
				if (loadWithStatusForm)
				{
					BackgroundJob<object> bj = SurveyMoveableFixpointMeasuresBackgroundJob;
					var loadMoveableFixpointMeasuresForm = StatusForm<object>.CreateContinuousForm(bj);
					loadMoveableFixpointMeasuresForm.Parameters = new object[] { SurveyApplication.DataObject.Cache.SurveyCalculationProject };
					loadMoveableFixpointMeasuresForm.CancelButtonEnabled = true;
					loadMoveableFixpointMeasuresForm.AbortThreadOnCancel = true;
					loadMoveableFixpointMeasuresForm.ShowDialog();
	
					if (loadMoveableFixpointMeasuresForm.DialogResult == WinForms.DialogResult.Cancel)
					{
						surveyMoveableFixpointMeasures = null;
						return;
					}
				}
				else
				{
					try
					{
						surveyMoveableFixpointMeasures = new Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyMoveableFixpointMeasures(
							
							SurveyApplication.DataObject.Cache.SurveyCalculationProject.MoveablePointSessionFID(),

							SurveyApplication.DataObject.TBConnection, 
							true,
							true);
					}
					catch (LoadLayerObjectsException e)
					{
						MessageBox.Show(e.Message, Properties.Resources.TBSurveyError, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					}
				}	
			}


			private void SurveyMoveableFixpointMeasuresBackgroundJob(IStatusDisplay progressForm, params object[] parameters)
			{
				var surveyCalculationProject = (SurveyCalculationProject) parameters[0];
				// The session FID is looked up inside the job, so this query also runs while the
				// status form is shown.
				long moveablePointSessionFID = surveyCalculationProject.MoveablePointSessionFID();
				progressForm.Status = Properties.Resources.WaitWhileLoadingSurveyMoveableFixpointMeasures;
				surveyMoveableFixpointMeasures = new Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyMoveableFixpointMeasures(moveablePointSessionFID, SurveyApplication.DataObject.TBConnection, true, true);
			}

			/// <summary>
			/// Same pattern; calculation points are loaded by the project's FID.
			/// </summary>
			private void LoadSurveyCalculationPoints(bool loadWithStatusForm)
			{
				if (loadWithStatusForm)
				{
					BackgroundJob<object> bj = LoadSurveyCalculationPointsBackgroundJob;
					var loadCalculationPointsForm = StatusForm<object>.CreateContinuousForm(bj);
					loadCalculationPointsForm.Parameters = new object[] { SurveyApplication.DataObject.Cache.SurveyCalculationProject };
					loadCalculationPointsForm.CancelButtonEnabled = true;
					loadCalculationPointsForm.AbortThreadOnCancel = true;
					loadCalculationPointsForm.ShowDialog();
	
					if (loadCalculationPointsForm.DialogResult == WinForms.DialogResult.Cancel)
					{
						surveyCalculationPoints = null;
						return;
					}
				}
				else
				{
					try
					{
						surveyCalculationPoints =
							new Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyCalculationPoints(SurveyApplication.DataObject.TBConnection, SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID);
					}
					catch (LoadLayerObjectsException e)
					{
						MessageBox.Show(e.Message, Properties.Resources.TBSurveyError, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					}
				}
			}
	
			private void LoadSurveyCalculationPointsBackgroundJob(IStatusDisplay progressForm, params object[] parameters)
			{
				var surveyCalculationProject = (SurveyCalculationProject) parameters[0];
				progressForm.Status = Properties.Resources.WaitWhileLoadingSurveyCalculationPoints;
				surveyCalculationPoints = new Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyCalculationPoints(SurveyApplication.DataObject.TBConnection, surveyCalculationProject.FID);
			}

			/// <summary>
			/// Same pattern; distribution infos are loaded by the project's FID.
			/// </summary>
			private void LoadSurveyDistributions(bool loadWithStatusForm)
			{
				if (loadWithStatusForm)
				{
					BackgroundJob<object> bj = LoadSurveyDistributionsBackgroundJob;
					var loadDistributionForm = StatusForm<object>.CreateContinuousForm(bj);
					loadDistributionForm.Parameters = new object[] { SurveyApplication.DataObject.Cache.SurveyCalculationProject};
					loadDistributionForm.CancelButtonEnabled = true;
					loadDistributionForm.AbortThreadOnCancel = true;
					loadDistributionForm.ShowDialog();
	
					if (loadDistributionForm.DialogResult == WinForms.DialogResult.Cancel)
					{
						surveyDistributedInfos = null;
						return;
					}
				}
				else
				{
					try
					{
						surveyDistributedInfos =
							new Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyDistributedInfos(SurveyApplication.DataObject.TBConnection, SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID);
					}
					catch (LoadLayerObjectsException e)
					{
						MessageBox.Show(e.Message, Properties.Resources.TBSurveyError, MessageBoxButton.OK, MessageBoxImage.Exclamation);
					}
				}
			}
	
			private void LoadSurveyDistributionsBackgroundJob(IStatusDisplay progressForm, params object[] parameters)
			{
				var surveyCalculationProject = (SurveyCalculationProject) parameters[0];
				progressForm.Status = Properties.Resources.WaitWhileLoadingSurveyDistributions;
				surveyDistributedInfos = new Autodesk.Map.IM.Modules.Survey.API.BusinessLayer.SurveyDistributedInfos(SurveyApplication.DataObject.TBConnection, surveyCalculationProject.FID);
			}
			#endregion

			#region handling Events

			/// <summary>
			/// Reacts only to a single right-click. A hit test with RowIndex below 0, such as a
			/// click on a header or empty space, hides every item. The strip is attached after its
			/// items have been set for this click.
			/// </summary>
			private void OnDataGridMeasurementMouseDown(object sender, WinForms.MouseEventArgs e)
			{
				try
				{
					if (ResultMeasurement.dataGridMeasurement != null && e.Button == WinForms.MouseButtons.Right && e.Clicks == 1)
					{
						// Exclude non-existing rows
						WinForms.DataGridView.HitTestInfo hitTestInfo = ResultMeasurement.dataGridMeasurement.HitTest(e.X, e.Y);
						if (hitTestInfo.RowIndex >= 0 && ResultMeasurement.dataGridMeasurement.SelectedRows.Count > 0)
						{
							// If selected rows count is exactly one
							if (ResultMeasurement.dataGridMeasurement.SelectedRows.Count == 1)
							{
								menuItemShowStationMeasurement.Visible = true;
								menuItemShowStationMeasurement.Enabled = true;
							}
							else
							{
								menuItemShowStationMeasurement.Enabled = false;
							}

							menuItemShowInGraphicMeasurement.Visible = true;
							// "Show in graphic" also needs the project to be past
							// ImportMeasurementsStart; before that step there are no netplan
							// features to highlight.
							if (SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected() && 
								SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep > CalculationSteps.ImportMeasurementsStart)
							{
								// If connected with Graphic editor
								// If selected rows count greater than 0
								menuItemShowInGraphicMeasurement.Enabled = true;
							}
							else
							{
								menuItemShowInGraphicMeasurement.Enabled = false;
							}

							menuItemNewSelectionMeasurement.Visible = true;
							menuItemRemoveSelectionMeasurement.Visible = true;
						}
						else
						{
							menuItemShowStationMeasurement.Visible = false;
							menuItemShowInGraphicMeasurement.Visible = false;
							menuItemNewSelectionMeasurement.Visible = false;
							menuItemRemoveSelectionMeasurement.Visible = false;
						}

						ResultMeasurement.dataGridMeasurement.ContextMenuStrip = contextMenuStripMeasurement;
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Opens the measurement dialog at the tab that matches the first selected row's
			/// session type, preselecting that row's measure. For example, a MoveablePoint row
			/// leads to tab 1 with the session FID and a one-item list of the measure FID.
			/// Exploration rows open nothing, and any other type throws, which the catch below
			/// shows as an error dialog.
			/// </summary>
			private void OnMenuItemShowStationMeasurementClicked(object sender, EventArgs e)
			{
				try
				{
					if (ResultMeasurement.dataGridMeasurement != null && ResultMeasurement.dataGridMeasurement.SelectedRows.Count > 0)
					{
						List<SurveyMeasureBaseElement> selectedMeasurements = GetSelectedDataGridViewRows(ResultMeasurement.dataGridMeasurement.SelectedRows);
						// "First" follows the order of the SelectedRows collection, which is not
						// necessarily the order shown on screen.
						var selectedElement = selectedMeasurements[0];

						if (selectedElement != null)
						{
							var measureID = new List<long>();
							measureID.Add(selectedElement.Measure.FID);
							int tabIndex;
							switch (selectedElement.SessionType)
							{
								case SurveySessionType.MainPoint:
									tabIndex = 0;
									break;
								case SurveySessionType.MoveablePoint:
									tabIndex = 1;
									break;
								case SurveySessionType.Inventory:
									tabIndex = 2;
									break;
								case SurveySessionType.Exploration:
									return;
								default:
									throw new NotSupportedException("The session type of the current measure element is not supported: " + selectedElement.SessionType);
							}
							var dialogContentSelector = new DialogContentSelector(tabIndex, selectedElement.Session.FID, measureID);
							SurveyApplication.OpenMeasurementDialogCommand.Execute(dialogContentSelector, SurveyApplication);
						}
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Gathers the netplan lines of the selected measures and highlights all of their
			/// features. Measures are deduplicated by FID, so if rows A and B share measure 17 and
			/// row C has measure 42 with no netplan line, exactly one line is collected. When no
			/// line is found, a message is shown instead.
			/// </summary>
			private void OnMenuItemShowInGraphicMeasurementClicked(object sender, EventArgs e)
			{
				try
				{
					// The graphic connection is checked again here because it may have changed
					// since the menu was prepared.
					if (ResultMeasurement.dataGridMeasurement != null && ResultMeasurement.dataGridMeasurement.SelectedRows.Count > 0 && SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected())
					{
						if (ResultMeasurement.dataGridMeasurement.SelectedRows.Count > MAXROWSHOWINGRAPHIC)
						{
							MessageBox.Show(Properties.Resources.NetplanTooManyElementsSelected, Properties.Resources.NoNetplanInTBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
							return;
						}

						var selectedNetplanLines = new List<Autodesk.Map.IM.Modules.Survey.API.DataLayer.SurveyNetplanLine>();
						var selectedNetplanIDs = new System.Collections.Generic.HashSet<long>();
						foreach (WinForms.DataGridViewRow selectedRow in ResultMeasurement.dataGridMeasurement.SelectedRows)
						{
							var selectedMeasureBaseElement = selectedRow.DataBoundItem as SurveyMeasureBaseElement;
							if (selectedMeasureBaseElement != null)
							{
								if (selectedNetplanIDs.Contains(selectedMeasureBaseElement.Measure.FID) == false)
								{
									selectedNetplanIDs.Add(selectedMeasureBaseElement.Measure.FID);

									//check if it is a valid netplanline. Can only be null if measure type is aperture or gnss
									var netplanLine = selectedMeasureBaseElement.Measure.NetplanLine;
									if (netplanLine != null)
									{
										selectedNetplanLines.Add(netplanLine);
									}
								}
							}
						}

						if (selectedNetplanLines.Count > 0)
						{
							// FeatureList is used to gather the features of every collected line,
							// so that their FIDs can be passed to HighlightFeatures in one call.
							var list = new Autodesk.Map.IM.Data.FeatureList();
							foreach (var dataObject in selectedNetplanLines)
							{
								foreach (Feature linestring in dataObject.Features)
								{
									list.Add(linestring);
								}
							}

							SurveyApplication.DataObject.SurveyHelper.HighlightFeatures(list.FIDs, true);
						}
						else
							MessageBox.Show(Properties.Resources.NoNetplanElementAvailable, Properties.Resources.NoNetplanInTBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Builds a fresh collection on the survey connection, fills it with the selected
			/// elements, and swaps it in through SetNewSelection, which also checks the filter box.
			/// </summary>
			private void OnMenuItemNewSelectionMeasurementClicked(object sender, EventArgs e)
			{
				try
				{
					if (ResultMeasurement.dataGridMeasurement != null && ResultMeasurement.dataGridMeasurement.SelectedRows.Count > 0)
					{
						var newSelection = new SurveyMeasureBaseElements(SurveyApplication.DataObject.TBConnection);
						List<SurveyMeasureBaseElement> selectedMeasurements = GetSelectedDataGridViewRows(ResultMeasurement.dataGridMeasurement.SelectedRows);

						foreach (SurveyMeasureBaseElement element in selectedMeasurements)
						{
							newSelection.Add(element);
						}

						SetNewSelection(newSelection);
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Acts only while a sub-selection is active, which the item's Enabled flag records; it
			/// then restores the full measurement list.
			/// </summary>
			private void OnMenuItemRemoveSelectionMeasurementClicked(object sender, EventArgs e)
			{
				try
				{
					if (menuItemRemoveSelectionMeasurement.Enabled)
					{
						ResetMeasurementsSelection();
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Same right-click preparation as the measurement grid, with a single item that is
			/// enabled only while the graphic is connected.
			/// </summary>
			private void OnDataGridMoveablePointMouseDown(object sender, WinForms.MouseEventArgs e)
			{
				try
				{
					if (ResultMoveablePoint.dataGridMoveablePointResults != null && e.Button == WinForms.MouseButtons.Right && e.Clicks == 1)
					{
						// Exclude non-existing rows
						WinForms.DataGridView.HitTestInfo hitTestInfo = ResultMoveablePoint.dataGridMoveablePointResults.HitTest(e.X, e.Y);
						if (hitTestInfo.RowIndex >= 0 && ResultMoveablePoint.dataGridMoveablePointResults.SelectedRows.Count > 0)
						{
							menuItemShowInGraphicMoveablePoints.Visible = true;
							if (SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected())
							{
								// If connected with Graphic editor
								// If selected rows count greater than 0
								menuItemShowInGraphicMoveablePoints.Enabled = true;
							}
							else
							{
								menuItemShowInGraphicMoveablePoints.Enabled = false;
							}
						}
						else
						{
							menuItemShowInGraphicMoveablePoints.Visible = false;
						}
						ResultMoveablePoint.dataGridMoveablePointResults.ContextMenuStrip = contextMenuStripMoveablePoints;
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Highlights the main point of each selected moveable fixpoint measure, giving one FID
			/// per row.
			/// </summary>
			private void OnMenuItemShowInGraphicMoveablePointClicked(object sender, EventArgs e)
			{
				try
				{
					if (ResultMoveablePoint.dataGridMoveablePointResults != null && ResultMoveablePoint.dataGridMoveablePointResults.SelectedRows.Count > 0 && SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected())
					{
						if (ResultMoveablePoint.dataGridMoveablePointResults.SelectedRows.Count > MAXROWSHOWINGRAPHIC)
						{
							MessageBox.Show(Properties.Resources.NetplanTooManyElementsSelected, Properties.Resources.TBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
							return;
						}

						var selectedFeatures = new List<long>();
						foreach (WinForms.DataGridViewRow selectedRow in ResultMoveablePoint.dataGridMoveablePointResults.SelectedRows)
						{
							var dataBoundItem = selectedRow.DataBoundItem as SurveyMoveableFixpointMeasure;
							if (dataBoundItem != null)
							{
								selectedFeatures.Add(dataBoundItem.MainPoint.FID);
							}
						}

						if (selectedFeatures.Count > 0)
						{
							SurveyApplication.DataObject.SurveyHelper.HighlightFeatures(selectedFeatures.ToArray(), true);
						}
						else
						{
							MessageBox.Show(Properties.Resources.NoElementAvailable, Properties.Resources.TBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
						}
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			private void OnDataGridCalculatedCoordinateMouseDown(object sender, WinForms.MouseEventArgs e)
			{
				try
				{
					if (ResultCalculatedCoordinates.dataGridCalculatedCoordinates != null && e.Button == WinForms.MouseButtons.Right && e.Clicks == 1)
					{
						// Exclude non-existing rows
						WinForms.DataGridView.HitTestInfo hitTestInfo = ResultCalculatedCoordinates.dataGridCalculatedCoordinates.HitTest(e.X, e.Y);
						if (hitTestInfo.RowIndex >= 0 && ResultCalculatedCoordinates.dataGridCalculatedCoordinates.SelectedRows.Count > 0)
						{
							menuItemShowInGraphicCalculatedCoordinate.Visible = true;
							if (SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected())
							{
								// If connected with Graphic editor
								// If selected rows count greater than 0
								menuItemShowInGraphicCalculatedCoordinate.Enabled = true;
							}
							else
							{
								menuItemShowInGraphicCalculatedCoordinate.Enabled = false;
							}
						}
						else
						{
							menuItemShowInGraphicCalculatedCoordinate.Visible = false;
						}
						ResultCalculatedCoordinates.dataGridCalculatedCoordinates.ContextMenuStrip = contextMenuStripCalculatedCoordinate;
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Adds two FIDs per row: the main point and the calculation point itself. Three rows
			/// therefore highlight six features, and the 50-row limit allows up to 100 FIDs.
			/// </summary>
			private void OnMenuItemShowInGraphicCalculatedCoordinateClicked(object sender, EventArgs e)
			{
				try
				{
					if (ResultCalculatedCoordinates.dataGridCalculatedCoordinates != null && ResultCalculatedCoordinates.dataGridCalculatedCoordinates.SelectedRows.Count > 0 && SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected())
					{
						if (ResultCalculatedCoordinates.dataGridCalculatedCoordinates.SelectedRows.Count > MAXROWSHOWINGRAPHIC)
						{
							MessageBox.Show(Properties.Resources.NetplanTooManyElementsSelected, Properties.Resources.TBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
							return;
						}

						var selectedFeatures = new List<long>();
						foreach (WinForms.DataGridViewRow selectedRow in ResultCalculatedCoordinates.dataGridCalculatedCoordinates.SelectedRows)
						{
							var dataBoundItem = selectedRow.DataBoundItem as SurveyCalculationPoint;
							if (dataBoundItem != null)
							{
								selectedFeatures.Add(dataBoundItem.MainPointFID);
								selectedFeatures.Add(dataBoundItem.FID);
							}
						}

						if (selectedFeatures.Count > 0)
						{
							SurveyApplication.DataObject.SurveyHelper.HighlightFeatures(selectedFeatures.ToArray(), true);
						}
						else
						{
							MessageBox.Show(Properties.Resources.NoElementAvailable, Properties.Resources.TBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
						}
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Same right-click preparation as the other result grids.
			/// </summary>
			private void OnDataGridDistributedCoordinateMouseDown(object sender, WinForms.MouseEventArgs e)
			{
				try
				{
					if (ResultDistributedCoordinates.dataGridDistributedCoordinates != null && e.Button == WinForms.MouseButtons.Right && e.Clicks == 1)
					{
						// Exclude non-existing rows
						WinForms.DataGridView.HitTestInfo hitTestInfo = ResultDistributedCoordinates.dataGridDistributedCoordinates.HitTest(e.X, e.Y);
						if (hitTestInfo.RowIndex >= 0 && ResultDistributedCoordinates.dataGridDistributedCoordinates.SelectedRows.Count > 0)
						{
							menuItemShowInGraphicDistributedCoordinate.Visible = true;
							if (SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected())
							{
								// If connected with Graphic editor
								// If selected rows count greater than 0
								menuItemShowInGraphicDistributedCoordinate.Enabled = true;
							}
							else
							{
								menuItemShowInGraphicDistributedCoordinate.Enabled = false;
							}
						}
						else
						{
							menuItemShowInGraphicDistributedCoordinate.Visible = false;
						}
						ResultDistributedCoordinates.dataGridDistributedCoordinates.ContextMenuStrip = contextMenuStripDistributedCoordinate;
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Highlights two FIDs per row: the main point and the calculation point of each
			/// distributed info.
			/// </summary>
			private void OnMenuItemShowInGraphicDistributedCoordinateClicked(object sender, EventArgs e)
			{
				try
				{
					if (ResultDistributedCoordinates.dataGridDistributedCoordinates != null && ResultDistributedCoordinates.dataGridDistributedCoordinates.SelectedRows.Count > 0 && SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected())
					{
						if (ResultDistributedCoordinates.dataGridDistributedCoordinates.SelectedRows.Count > MAXROWSHOWINGRAPHIC)
						{
							MessageBox.Show(Properties.Resources.NetplanTooManyElementsSelected, Properties.Resources.TBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
							return;
						}

						var selectedFeatures = new List<long>();
						foreach (WinForms.DataGridViewRow selectedRow in ResultDistributedCoordinates.dataGridDistributedCoordinates.SelectedRows)
						{
							var dataBoundItem = selectedRow.DataBoundItem as SurveyDistributedInfo;
							if (dataBoundItem != null)
							{
								selectedFeatures.Add(dataBoundItem.MainPointFID);
								selectedFeatures.Add(dataBoundItem.CalculationPointFID);
							}
						}

						if (selectedFeatures.Count > 0)
						{
							SurveyApplication.DataObject.SurveyHelper.HighlightFeatures(selectedFeatures.ToArray(), true);
						}
						else
						{
							MessageBox.Show(Properties.Resources.NoElementAvailable, Properties.Resources.TBSurvey, MessageBoxButton.OK, MessageBoxImage.Asterisk);
						}
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// ContentRendered comes after the window has loaded, so the IsLoaded check in the
			/// selection handler passes. For a non-zero tab, setting SelectedIndex raises
			/// SelectionChanged, and that handler does the binding. For tab 0 no selection change
			/// occurs, because that tab is already selected, so the binding is called directly.
			/// </summary>
			private void OnResultContentRendered(object sender, EventArgs e)
			{
				try
				{
					if(dialogContentSelector != null && dialogContentSelector.TabItemIndex != 0)
					{
						InitializeContentOfDialog();
					}
					else if (ResultTabControl.SelectedIndex == (int) TabItems.MeasurementsResult)
					{
						BindToDataGridView((int) TabItems.MeasurementsResult);
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Ignored until the window is loaded, so the initial selection made during
			/// InitializeComponent starts no load before rendering. Each branch re-reads
			/// SelectedIndex, so if the selection moved to a later tab during a load, that tab is
			/// bound in the same call. The flag is reset in finally even when a load throws.
			/// </summary>
			private void OnResultTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
			{
				try
				{
					if (this.IsLoaded)
					{
						if (ResultTabControl.SelectedIndex == (int) TabItems.MeasurementsResult && isTabItemLoading == false)
						{
							// refs MINT-16621
							// if tab item loading is active the reentrant tabfunction loadings will be cancelled
							// first tabitem will be set to measurement AND second will be moveableSensor !
							// while in second reentrant moveableSensor is executed the mentioned bad code will happen therefore isTabItemLoading
							try
							{
								isTabItemLoading = true;
								BindToDataGridView((int) TabItems.MeasurementsResult);
							}
							finally
							{
								isTabItemLoading = false;
							}
						}
						if (ResultTabControl.SelectedIndex == (int) TabItems.MoveablePointResults && isTabItemLoading == false)
						{
							// refs MINT-16661
							// if tab item loading is active the reentrant tabfunction loadings will be cancelled
							try
							{
								isTabItemLoading = true;
								BindToDataGridView((int)TabItems.MoveablePointResults);
							}
							finally
							{
								isTabItemLoading = false;
							}
						}
						if (ResultTabControl.SelectedIndex == (int) TabItems.CalculatedCoordinated && isTabItemLoading == false)
						{
							// refs MINT-16661
							// if tab item loading is active the reentrant tabfunction loadings will be cancelled
							try
							{
								isTabItemLoading = true;
								BindToDataGridView((int) TabItems.CalculatedCoordinated);
							}
							finally
							{
								isTabItemLoading = false;
							}
						}
						if (ResultTabControl.SelectedIndex == (int) TabItems.DistributedCoordinates && isTabItemLoading == false)
						{
							// refs MINT-16661
							// if tab item loading is active the reentrant tabfunction loadings will be cancelled
							try
							{
								isTabItemLoading = true;
								BindToDataGridView((int) TabItems.DistributedCoordinates);
							}
							finally
							{
								isTabItemLoading = false;
							}
						}
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Unchecking the box restores the full list. Checking it does nothing here, because it
			/// is only enabled after SetFilter has already checked it.
			/// </summary>
			private void OnSelectedMeasuresFilterClicked(object sender, RoutedEventArgs e)
			{
				try
				{
					if ((!CheckBoxSelectedMeasuresFilter.IsChecked).Value)
					{
						ResetMeasurementsSelection();
					}
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}

			/// <summary>
			/// Both the grid's DataSource and the cache must be null so that BindToDataGridView
			/// reloads the full list through the status form and resets the filter controls.
			/// preselectDataGridViewRows stays false, so the caller's rows are not reselected.
			/// </summary>
			private void ResetMeasurementsSelection()
			{
				ResultMeasurement.dataGridMeasurement.DataSource = null;
				surveyMeasureBaseElements = null;
				BindToDataGridView((int) TabItems.MeasurementsResult);
			}

			/// <summary>
			/// Closing the window discards all cached collections along with it.
			/// </summary>
			private void OnCancel(object sender, RoutedEventArgs args)
			{
				try
				{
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
					// Goes through the weak singleton directly, the same instance the
					// SurveyApplication property returns, and opens the help topic for survey
					// results.
					WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyResult);
				}
				catch (Exception exception)
				{
					ExceptionHandlingManager.ShowExceptionDialog(exception);
				}
			}
			#endregion
		}
	}
}
