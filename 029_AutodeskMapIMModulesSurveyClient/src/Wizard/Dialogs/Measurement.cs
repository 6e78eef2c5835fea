/*
 * Drives the survey measurement dialog, a WPF window with three tabs for tachymeter stations,
 * transformation (GPS) sessions and control distances. Each tab has an editable data grid and a
 * results grid, both bound to the same measure collection. Stations and sessions load in a
 * cancellable background job once the window has rendered, while control distances load lazily the
 * first time their tab is entered. Selecting a station or session rebinds the grids and wraps the
 * object in a DynamicLayerWrapper whose PreSetValue hook, like the grid edit and delete hooks,
 * asks before any edit that would invalidate later calculation steps. Unsaved changes are prompted
 * for when the selection or tab changes and on closing; closing resets the field point cache if
 * anything was saved, reset or removed, then unhooks the handlers.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;

using JetBrains.Annotations;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid;
using Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Unit;
using Autodesk.Map.IM.Modules.Survey.Client.DataGridControls;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.PlaneGeometry;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs {
    using Exception = System.Exception;
    /// <summary>
    /// Interaction logic for Measurement.xaml
    /// </summary>
    internal partial class Measurement : Window, INotifyPropertyChanged {
        
        /// <summary>
        /// Attribute read from a picked feature of another class in
        /// SelectControlDistancePointFeatureFromMap to get its point number; when the attribute is
        /// missing or empty, GetStringForUser is used instead.
        /// </summary>
        private const string POINTNUMBERCOLUMNNAME = "TB_POINTNUMBER";

        /// <summary>
        /// Identifier given to a control distance end that has only coordinates and no point
        /// number.
        /// </summary>
        private const string UNKNOWNIDENTIFIER = "---";

        /// <summary>
        /// Supplied by the caller and may be null. When set, OnMeasurementContentRendered uses it
        /// to choose the starting tab and session, and the first binding of each grid uses its
        /// ElementsToHighlight to preselect rows.
        /// </summary>
        private readonly DialogContentSelector dialogContentSelector;

        /// <summary>
        /// Filled by the background load job from the cached calculation project and bound to the
        /// station combo box; Save, Reset, New and Delete all work on this whole collection.
        /// </summary>
        private SurveyTachymeterStations surveyTachymeterStations;

        /// <summary>
        /// Currently selected station, replaced in OnSurveyTachymeterStationsChanged. It must be
        /// non-null before TachymeterModified is read, and every caller checks this first.
        /// </summary>
        private SurveyTachymeterStation surveyTachymeterStation;

        /// <summary>
        /// Measures of the selected station; both tachymeter grids use this one object as
        /// DataSource, so the data and results grids show the same measures.
        /// </summary>
        private SurveyTachymeterMeasures surveyTachymeterMeasures;

        /// <summary>
        /// GPS session counterparts of the three tachymeter fields above, used in the same way by
        /// the transformation tab.
        /// </summary>
        private SurveyGPSSessions surveyGPSSessions;
        
        private SurveyGPSSession surveyGPSSession;

        private SurveyGPSMeasures surveyGPSMeasures;

        /// <summary>
        /// Null until the Control Distance tab is first entered and its load succeeds.
        /// LoadMeasurementDataControlDistanceLazy treats a non-null value as already loaded, and
        /// RemoveMeasurementData clears it on closing.
        /// </summary>
        private SurveyControlDistanceProject surveyControlDistanceProject;

        /// <summary>
        /// Lazily built caches behind the instrument and operator properties below; each is filled
        /// on first read and is never refreshed or cleared while the dialog exists.
        /// </summary>
        private ArrayList surveyTachymeterInstruments;

        private ArrayList surveyTransformationInstruments;

        private ArrayList surveyTachymeterOperators;

        private ArrayList surveyTransformationOperators;

        private ICollection<SurveyOperator> surveyControlDistanceOperators;

        /// <summary>
        /// Set once the matching grid has been bound for the first time, so highlighting from
        /// dialogContentSelector is applied to the first binding only and not after the user picks
        /// another station or session.
        /// </summary>
        private bool tachymeterFirstTimeLoaded = false;

        private bool transformationFirstTimeLoaded = false;

        private bool controldistanceFirstTimeLoaded = false;

        /// <summary>
        /// Raised around Reset and Remove on the station collection (and its transformation
        /// counterpart below for sessions), so that a combo box selection change caused by them
        /// does not prompt to save the object being reset or removed.
        /// </summary>
        private bool tachymeterCurrentlyDeleting;

        private bool transformationCurrentlyDeleting;

        /// <summary>
        /// Holds the instance most recently handed out by the TranslatedSurveyTransCalcPara
        /// property.
        /// </summary>
        private TranslatedSurveyTransCalcPara translatedSurveyTransCalcPara;

        /// <summary>
        /// Set after a PreSetValue prompt has run; the next text or combo change handler that sees
        /// the calculation step at or past its threshold re-syncs that control with its source and
        /// clears this flag.
        /// </summary>
        private bool dynamicLayerContinueFirstTime = false;

        /// <summary>
        /// True only while UpdateComboBoxTarget runs, so the PreSetValue handlers skip their prompt
        /// for the value change that this call itself causes.
        /// </summary>
        private bool dynamicLayerComboBoxCurrentlyResetting = false;

        /// <summary>
        /// Tab selected before the latest tab change; decides which tab's unsaved changes are
        /// prompted for and whether Control Distance has just been entered.
        /// </summary>
        private TabItems previousSelectedTabItem = TabItems.Tachymeter;

        /// <summary>
        /// Set by every successful save, every reset and every removal; OnClosing then calls
        /// ResetFieldPointCache once and clears the flag.
        /// </summary>
        private bool measuresModified;

        /// <summary>
        /// Single shared command instance exposed through ControlDistanceAddFromMapCommand; its
        /// CanExecute and Executed logic lives in OnCanControlDistanceAddFromMap and
        /// OnControlDistanceAddFromMap.
        /// </summary>
        private static readonly RoutedCommand controlDistanceAddFromMapCommand = new RoutedCommand("ControlDistanceAddFromMapCommand", typeof(Measurement));

        /// <summary>
        /// Wrapper and handler pair currently subscribed to PreSetValue, kept so that the exact
        /// delegate can be removed when the selection changes or the window closes; null when
        /// nothing is subscribed.
        /// </summary>
        private KeyValuePair<DynamicLayerWrapper, DynamicLayerWrapper.PropertyCancelEventHandler>? tachymeterWrapperPreSetValueEvent;

        private KeyValuePair<DynamicLayerWrapper, DynamicLayerWrapper.PropertyCancelEventHandler>? transformationWrapperPreSetValueEvent;

        private KeyValuePair<DynamicLayerWrapper, DynamicLayerWrapper.PropertyCancelEventHandler>? controlDistanceWrapperPreSetValueEvent;

        /// <summary>
        /// The three top-level tabs; Tachymeter and Transformation line up with the TabItemIndex
        /// values 0 and 1 that InitializeContentOfDialog maps to their combo boxes.
        /// </summary>
        private enum TabItems {
            Tachymeter, Transformation, ControlDistance
        }

        /// <summary>
        /// InitializeComponent must run before RegisterRequiredHandlers, because the handlers
        /// attach to controls created from the XAML; the data itself is not loaded here but on
        /// ContentRendered.
        /// </summary>
        internal Measurement(DialogContentSelector dialogContentSelector) {
            this.InitializeComponent();

            // set data context to survey data object
            DataContext = this.SurveyApplication.DataObject;
            Icon = SurveyApplication.SurveyIcon;

            //Localization
            new FormLocator(this.SurveyApplication.DataObject.Document.Connection, this);

            this.dialogContentSelector = dialogContentSelector;
            RegisterRequiredHandlers();
        }

        /// <summary>
        /// Each read creates a new TranslatedSurveyTransCalcPara and stores it in the backing
        /// field, so two reads return two different instances.
        /// </summary>
        public TranslatedSurveyTransCalcPara TranslatedSurveyTransCalcPara {
            get {
                translatedSurveyTransCalcPara = new TranslatedSurveyTransCalcPara();
                return translatedSurveyTransCalcPara;
            }
        }
        /// <summary>
        /// Built on first read from SurveyInstrumentsLazy, keeping only instruments of type
        /// Tachymeter. The default collection view is sorted by Name ascending, so bound controls
        /// list instruments alphabetically while the ArrayList itself keeps load order.
        /// </summary>
        public ArrayList SurveyTachymeterInstruments {
            get {
                if (surveyTachymeterInstruments == null) {
                    surveyTachymeterInstruments = new ArrayList();
                    foreach (SurveyInstrument instrument in this.SurveyApplication.DataObject.SurveyInstrumentsLazy) {
                        if (instrument.Type == SurveyInstrumentType.Tachymeter) {
                            surveyTachymeterInstruments.Add(instrument);
                        }
                    }
                    CollectionViewSource.GetDefaultView(surveyTachymeterInstruments).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
                return surveyTachymeterInstruments;
            }
        }

        /// <summary>
        /// Same as SurveyTachymeterInstruments, but filtered to Transformation instruments.
        /// </summary>
        public ArrayList SurveyTransformationInstruments {
            get {
                if (surveyTransformationInstruments == null) {
                    surveyTransformationInstruments = new ArrayList();
                    foreach (SurveyInstrument instrument in this.SurveyApplication.DataObject.SurveyInstrumentsLazy) {
                        if (instrument.Type == SurveyInstrumentType.Transformation) {
                            surveyTransformationInstruments.Add(instrument);
                        }
                    }
                    CollectionViewSource.GetDefaultView(surveyTransformationInstruments).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
                return surveyTransformationInstruments;
            }
        }

        /// <summary>
        /// When the cache is empty, a new SurveyOperators collection is queried on TBConnection, so
        /// the tachymeter and transformation operator lists are loaded separately into two separate
        /// lists, each sorted by Name in its default view.
        /// </summary>
        public ArrayList SurveyTachymeterOperators {
            get {
                if (surveyTachymeterOperators == null) {
                    surveyTachymeterOperators = new ArrayList();
                    SurveyOperators surveyOperators = new SurveyOperators(this.SurveyApplication.DataObject.TBConnection);
                    foreach (SurveyOperator surveyOperator in surveyOperators) {
                        this.surveyTachymeterOperators.Add(surveyOperator);
                    }
                    CollectionViewSource.GetDefaultView(surveyTachymeterOperators).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
                return surveyTachymeterOperators;
            }
        }

        public ArrayList SurveyTransformationOperators {
            get {
                if (surveyTransformationOperators == null) {
                    surveyTransformationOperators = new ArrayList();
                    SurveyOperators surveyOperators = new SurveyOperators(this.SurveyApplication.DataObject.TBConnection);
                    foreach (SurveyOperator surveyOperator in surveyOperators) {
                        this.surveyTransformationOperators.Add(surveyOperator);
                    }
                    CollectionViewSource.GetDefaultView(surveyTransformationOperators).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
                return surveyTransformationOperators;
            }
        }

        /// <summary>
        /// Unlike the two operator lists above, this one is copied from SurveyOperatorsLazy on the
        /// data object into a generic List.
        /// </summary>
        public ICollection<SurveyOperator> SurveyControlDistanceOperators {
            get {
                if (surveyControlDistanceOperators == null) {
                    surveyControlDistanceOperators = new List<SurveyOperator>();
                    foreach (SurveyOperator operatorItem in this.SurveyApplication.DataObject.SurveyOperatorsLazy) {
                        this.surveyControlDistanceOperators.Add(operatorItem);
                    }
                    CollectionViewSource.GetDefaultView(surveyControlDistanceOperators).SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
                }
                return surveyControlDistanceOperators;
            }
        }

        /// <summary>
        /// Reads through to the cache on every call instead of holding a reference.
        /// </summary>
        public SurveyCalculationProject SurveyCalculationProject {
            get {
                return this.SurveyApplication.DataObject.Cache.SurveyCalculationProject;
            }
        }

        /// <summary>
        /// Resolved through WeakSingleton on every access; almost every method here depends on it,
        /// and LoadMeasurementData skips loading when it is null.
        /// </summary>
        public SurveyApplication SurveyApplication {
            get {
                return WeakSingleton<SurveyApplication>.Instance;
            }
        }

        /// <summary>
        /// Reports the selected station's Changed flag; it dereferences surveyTachymeterStation
        /// directly, so callers check for null first.
        /// </summary>
        private bool TachymeterModified {
            get {
                if (this.surveyTachymeterStation.Changed) {
                    return true;
                }
                return false;
            }
        }

        private bool TransformationModified {
            get {
                if (this.surveyGPSSession.Changed) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Unlike the two checks above, a project that has not been loaded counts as unmodified.
        /// </summary>
        private bool ControlDistanceModified {
            get {
                if (this.surveyControlDistanceProject != null && this.surveyControlDistanceProject.Changed) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs LoadSurveyTachomterGPSSessionBackgroundJob behind a modal status form that the user
        /// may cancel. On success the loaded collections are bound to the two combo box collection
        /// wrappers, and their default views are sorted: stations by Identifier and sessions by
        /// IntelsenseName.
        /// </summary>
        private bool LoadMeasurementData() {
            if (this.SurveyApplication != null) {
                BackgroundJob<object> job = new BackgroundJob<object>(LoadSurveyTachomterGPSSessionBackgroundJob);
                StatusForm<object> statusForm = StatusForm<object>.CreateContinuousForm(job);
                statusForm.CancelButtonEnabled = true;
                statusForm.AbortThreadOnCancel = true;
                // Any result other than OK, including a cancel, returns before anything is bound;
                // the caller then disables the whole tab control.
                if (statusForm.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
                    return false;
                }
                // Binding and sorting are skipped for a collection the job did not produce.
                if(surveyTachymeterStations != null) {
                    surveyTachymeterStationsCollection.Collection = surveyTachymeterStations;
                    CollectionViewSource.GetDefaultView(surveyTachymeterStations).SortDescriptions.Add(new SortDescription("Identifier", ListSortDirection.Ascending));
                }
                if(surveyGPSSessions != null) {
                    surveyTransformationSessionCollection.Collection = surveyGPSSessions;
                    CollectionViewSource.GetDefaultView(surveyGPSSessions).SortDescriptions.Add(new SortDescription("IntelsenseName", ListSortDirection.Ascending));
                }
            }
            return true;
        }

        /// <summary>
        /// Runs inside the status form's job. It only reads from the cached project and assigns the
        /// two fields; all control updates are left to LoadMeasurementData after the form closes.
        /// </summary>
        private void LoadSurveyTachomterGPSSessionBackgroundJob(IStatusDisplay progressForm, params object[] parameters) {
            progressForm.Status = Properties.Resources.WaitWhileLoadingTachymeterTransformationElements;

            // Reads FieldPoints when the project reports them as not loaded, before the session
            // collections are read.
            if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.IsFieldPointsLoaded == false) {
                ICollection<SurveyFieldPoint> surveyFieldPoints = this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.FieldPoints;
            }
            this.surveyTachymeterStations = this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.SessionsTachymeter;
            this.surveyGPSSessions = this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.SessionsGPS;
        }

        /// <summary>
        /// Loads the control distance project at most once. It returns true at once when the
        /// project already exists or there is no application, and false only when the status form
        /// does not end with OK. After a completed job, the tab's root grid is bound and enabled if
        /// a project exists, otherwise disabled.
        /// </summary>
        private bool LoadMeasurementDataControlDistanceLazy() {
            if (this.SurveyApplication == null || surveyControlDistanceProject != null) {
                return true;
            }

            BackgroundJob<object> job = new BackgroundJob<object>(LoadSurveyControlDistanceBackgroundJob);
            StatusForm<object> statusForm = StatusForm<object>.CreateContinuousForm(job);
            statusForm.CancelButtonEnabled = true;
            statusForm.AbortThreadOnCancel = true;
            if (statusForm.ShowDialog() != System.Windows.Forms.DialogResult.OK) {
                return false;
            }
            // Whether the tab's root grid is enabled follows only from whether a project exists
            // after the job.
            if (surveyControlDistanceProject != null) {
                this.SetDataSurveyControlDistanceMeasures();
                Grid grid = TabItemControlDistance.Content as Grid;
                if (grid != null && grid.IsEnabled == false) {
                    grid.IsEnabled = true;
                }
            } else {
                Grid grid = TabItemControlDistance.Content as Grid;
                if (grid != null && grid.IsEnabled) {
                    grid.IsEnabled = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the control distance project from the connection, the cached calculation project
        /// and the open documents; like the other job it touches no controls.
        /// </summary>
        private void LoadSurveyControlDistanceBackgroundJob(IStatusDisplay progressForm, params object[] parameters) {
            progressForm.Status = Properties.Resources.WaitWhileLoadingControlDistanceElements;

            if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.IsFieldPointsLoaded == false) {
                ICollection<SurveyFieldPoint> surveyFieldPoints = this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.FieldPoints;
            }
            this.surveyControlDistanceProject = new SurveyControlDistanceProject(this.SurveyApplication.DataObject.TBConnection, this.SurveyApplication.DataObject.Cache.SurveyCalculationProject, this.SurveyApplication.DataObject.Document.Application.Documents);
        }

        /// <summary>
        /// Hooks the handlers that RemoveMeasurementHandlers later unhooks, plus ContentRendered
        /// and the three data/results tab controls, which are not unhooked there.
        /// </summary>
        private void RegisterRequiredHandlers() {
            // measurement
            this.ContentRendered += new EventHandler(OnMeasurementContentRendered);
            this.MeasurementTabControl.SelectionChanged += new SelectionChangedEventHandler(OnMeasurementTabControlSelectionChanged);

            // measurement data results
            this.TachymeterDataResultsTabControl.SelectionChanged += new SelectionChangedEventHandler(OnTachymeterDataResultsTabControlSelectionChanged);
            this.TransformationDataResultsTabControl.SelectionChanged += new SelectionChangedEventHandler(OnTransformationDataResultsTabControlSelectionChanged);
            this.ControlDistanceDataResultsTabControl.SelectionChanged += new SelectionChangedEventHandler(OnControlDistanceDataResultsTabControlSelectionChanged);

            // The tachymeter and transformation grids share handlers gated at the
            // FindIdenticalPoints step, while the control distance grid uses handlers gated at the
            // Calculate step.
            this.MeasurementTachymeterData.dataGridMeasurementTachymeterData.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(OnDataGridMeasurementDataCellBeginEdit);
            this.MeasurementTachymeterData.dataGridMeasurementTachymeterData.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(OnDataGridMeasurementDataUserDeletingRow);

            this.MeasurementTransformationData.dataGridMeasurementTransformationData.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(OnDataGridMeasurementDataCellBeginEdit);
            this.MeasurementTransformationData.dataGridMeasurementTransformationData.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(OnDataGridMeasurementDataUserDeletingRow);

            this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(OnDataGridMeasurementControlDistanceDataCellBeginEdit);
            this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(OnDataGridMeasurementControlDistanceDataUserDeletingRow);
        }

        /// <summary>
        /// Drops the references to the selected objects and unbinds the combo box collections; the
        /// cached instrument and operator lists and the loaded station and session collection
        /// fields are left as they are.
        /// </summary>
        private void RemoveMeasurementData() {
            this.surveyTachymeterStation = null;
            this.surveyTachymeterMeasures = null;
            this.surveyGPSSession = null;
            this.surveyGPSMeasures = null;
            // If clearing Collection raises the station or session selection handler, the
            // selected-object fields are already null, so that handler finds nothing to prompt for
            // and only unbinds the grids.
            this.surveyTachymeterStationsCollection.Collection = null;
            this.surveyTransformationSessionCollection.Collection = null;
            this.surveyControlDistanceProject = null;
        }

        /// <summary>
        /// The grid handlers are removed with freshly created delegates, which works because
        /// delegates to the same method on the same instance compare equal. The PreSetValue
        /// subscriptions are removed through the stored pairs instead, since each went to a wrapper
        /// created per selection and the control distance one is a lambda.
        /// </summary>
        private void RemoveMeasurementHandlers() {
            this.MeasurementTabControl.SelectionChanged -= new SelectionChangedEventHandler(OnMeasurementTabControlSelectionChanged);
            this.MeasurementTachymeterData.dataGridMeasurementTachymeterData.CellBeginEdit -= new System.Windows.Forms.DataGridViewCellCancelEventHandler(OnDataGridMeasurementDataCellBeginEdit);
            this.MeasurementTachymeterData.dataGridMeasurementTachymeterData.UserDeletingRow -= new System.Windows.Forms.DataGridViewRowCancelEventHandler(OnDataGridMeasurementDataUserDeletingRow);

            this.MeasurementTransformationData.dataGridMeasurementTransformationData.CellBeginEdit -= new System.Windows.Forms.DataGridViewCellCancelEventHandler(OnDataGridMeasurementDataCellBeginEdit);
            this.MeasurementTransformationData.dataGridMeasurementTransformationData.UserDeletingRow -= new System.Windows.Forms.DataGridViewRowCancelEventHandler(OnDataGridMeasurementDataUserDeletingRow);

            this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData.CellBeginEdit -= new System.Windows.Forms.DataGridViewCellCancelEventHandler(OnDataGridMeasurementControlDistanceDataCellBeginEdit);
            this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData.UserDeletingRow -= new System.Windows.Forms.DataGridViewRowCancelEventHandler(OnDataGridMeasurementControlDistanceDataUserDeletingRow);

            if (this.tachymeterWrapperPreSetValueEvent.HasValue) {
                this.tachymeterWrapperPreSetValueEvent.Value.Key.PreSetValue -= this.tachymeterWrapperPreSetValueEvent.Value.Value;
                this.tachymeterWrapperPreSetValueEvent = null;
            }

            if (this.transformationWrapperPreSetValueEvent.HasValue) {
                this.transformationWrapperPreSetValueEvent.Value.Key.PreSetValue -= this.transformationWrapperPreSetValueEvent.Value.Value;
                this.transformationWrapperPreSetValueEvent = null;
            }

            if (this.controlDistanceWrapperPreSetValueEvent.HasValue) {
                this.controlDistanceWrapperPreSetValueEvent.Value.Key.PreSetValue -= this.controlDistanceWrapperPreSetValueEvent.Value.Value;
                this.controlDistanceWrapperPreSetValueEvent = null;
            }
        }

        /// <summary>
        /// Selects the tab given by TabItemIndex. For a positive SessionFID it also sets
        /// SelectedValue on the tachymeter (index 0) or transformation (index 1) combo box; any
        /// other index only switches the tab. When this changes the selection, the combo's
        /// selection handler binds the grids.
        /// </summary>
        private void InitializeContentOfDialog() {
            MeasurementTabControl.SelectedIndex = dialogContentSelector.TabItemIndex;
            if (dialogContentSelector.SessionFID > 0) {
                switch (dialogContentSelector.TabItemIndex) {
                    case 0:
                        SurveyTachymeterStationsComboBox.SelectedValue = dialogContentSelector.SessionFID;
                        break;
                    case 1:
                        SurveyTransformationSessionComboBox.SelectedValue = dialogContentSelector.SessionFID;
                        break;
                }
            }
        }

        #region Helper methods
        /// <summary>
        /// Preselects the rows named by dialogContentSelector.ElementsToHighlight; nothing happens
        /// when there is no selector or the list is null or empty.
        /// </summary>
        private void SelectDataGridViewRowsMeasurement(DataGridViewSurveyCustom dataGridViewSurveyCustomMeasurementData) {
            if (dialogContentSelector != null && dialogContentSelector.ElementsToHighlight != null && dialogContentSelector.ElementsToHighlight.Count > 0) {
                dataGridViewSurveyCustomMeasurementData.SelectRows(dialogContentSelector.ElementsToHighlight);
            }

        }

        /// <summary>
        /// Carries the row selection across when the user switches between a data sub-tab and a
        /// results sub-tab: the source grid's selected rows become FIDs, which are selected again
        /// in the target grid. The target selection is queued on the dispatcher at Normal priority,
        /// so it runs after the current tab switch has been handled. An empty source selection
        /// clears the target at once. Example: rows bound to measures 12 and 15 give source [12,
        /// 15], and both rows are selected in the other grid.
        /// </summary>
        private void SelectDataGridViewRowsDataResults(DataGridViewSurveyCustom dataGridViewSurveySelectSource, DataGridViewSurveyCustom dataGridViewSurveySelectTarget, TabItems tabSelected) {
            if (dataGridViewSurveySelectSource != null && dataGridViewSurveySelectTarget != null) {
                List<long> source;
                switch (tabSelected) {
                    case TabItems.Tachymeter:
                        source = GetSelectedDataGridViewRowsTachymeter(dataGridViewSurveySelectSource.SelectedRows);
                        break;
                    case TabItems.Transformation:
                        source = GetSelectedDataGridViewRowsTransformation(dataGridViewSurveySelectSource.SelectedRows);
                        break;
                    case TabItems.ControlDistance:
                        source = GetSelectedDataGridViewRowsControlDistance(dataGridViewSurveySelectSource.SelectedRows);
                        break;
                    default:
                        // Only reachable when a value outside the three TabItems members is
                        // passed.
                        throw new NotSupportedException("Unsupported tab item.");
                }
                if (source.Count > 0) {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (GenericDelegate)(() => {
                        dataGridViewSurveySelectTarget.SelectRows(source);
                    }));
                } else {
                    dataGridViewSurveySelectTarget.ClearSelection();
                }
            }
        }

        /// <summary>
        /// Collects the FID of each selected row's bound SurveyTachymeterMeasure. Rows with no
        /// bound item are skipped, and any other bound type throws NotSupportedException, which the
        /// calling tab handler shows as an error dialog.
        /// </summary>
        private List<long> GetSelectedDataGridViewRowsTachymeter(System.Windows.Forms.DataGridViewSelectedRowCollection selectedRows) {
            List<long> coll = new List<long>();
            foreach (System.Windows.Forms.DataGridViewRow row in selectedRows) {
                if (row.DataBoundItem != null) {
                    SurveyTachymeterMeasure item = row.DataBoundItem as SurveyTachymeterMeasure;
                    if (item == null) {
                        throw new NotSupportedException("Unexpected item in the data grid selected rows.");
                    }
                    coll.Add(item.FID);
                }
            }
            return coll;
        }

        /// <summary>
        /// Same collection for rows bound to SurveyGPSMeasure.
        /// </summary>
        private List<long> GetSelectedDataGridViewRowsTransformation(System.Windows.Forms.DataGridViewSelectedRowCollection selectedRows) {
            List<long> coll = new List<long>();
            foreach (System.Windows.Forms.DataGridViewRow row in selectedRows) {
                if (row.DataBoundItem != null) {
                    SurveyGPSMeasure item = row.DataBoundItem as SurveyGPSMeasure;
                    if (item == null) {
                        throw new NotSupportedException("Unexpected item in the data grid selected rows.");
                    }
                    coll.Add(item.FID);
                }
            }
            return coll;
        }

        /// <summary>
        /// Same collection for rows bound to SurveyControlDistanceMeasure.
        /// </summary>
        private List<long> GetSelectedDataGridViewRowsControlDistance(System.Windows.Forms.DataGridViewSelectedRowCollection selectedRows) {
            List<long> coll = new List<long>();
            foreach (System.Windows.Forms.DataGridViewRow row in selectedRows) {
                if (row.DataBoundItem != null) {
                    SurveyControlDistanceMeasure item = row.DataBoundItem as SurveyControlDistanceMeasure;
                    if (item == null) {
                        throw new NotSupportedException("Unexpected item in the data grid selected rows.");
                    }
                    coll.Add(item.FID);
                }
            }
            return coll;
        }

        /// <summary>
        /// Commits any open grid cell edit first, because SaveInTransaction persists the collection
        /// and a value still held by the editing control would otherwise not be part of it.
        /// measuresModified is set only when the save returns; a SurveyDataException is shown in a
        /// data dialog and leaves the flag as it was, while any other exception reaches the caller.
        /// </summary>
        private void SaveTachymeters() {
            EndEditOperationOnDataGridView(this.MeasurementTachymeterData.dataGridMeasurementTachymeterData, this.MeasurementTachymeterData);
            if (this.surveyTachymeterStations != null) {
                try {
                    // The draw-burst scope is disposed whether the save succeeds or throws.
                    using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst()) {
                        surveyTachymeterStations.SaveInTransaction();
                    }
                    this.measuresModified = true;
                }
                catch (SurveyDataException sde) {
                    ExceptionHandlingManager.ShowDataDialog(sde, Properties.Resources.ErrorUnsuitableDataCanNotSaveThem);
                }
            }
        }

        /// <summary>
        /// Resets every station in the collection, not just the selected one. The deleting flag is
        /// held across Reset so that a selection change raised by it does not prompt to save what
        /// is being discarded, and measuresModified is set so that the field point cache is reset
        /// on closing.
        /// </summary>
        private void ResetTachymeters() {
            if (this.surveyTachymeterStations != null) {
                this.tachymeterCurrentlyDeleting = true;
                this.surveyTachymeterStations.Reset();
                this.measuresModified = true;
                this.tachymeterCurrentlyDeleting = false;
            }
        }

        /// <summary>
        /// Same commit-then-save sequence as SaveTachymeters, for the whole GPS session collection.
        /// </summary>
        private void SaveTransformations() {
            EndEditOperationOnDataGridView(this.MeasurementTransformationData.dataGridMeasurementTransformationData, this.MeasurementTransformationData);
            if (surveyGPSSessions != null) {
                try {
                    using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst()) {
                        surveyGPSSessions.SaveInTransaction();
                    }
                    this.measuresModified = true;
                }
                catch (SurveyDataException sde) {
                    ExceptionHandlingManager.ShowDataDialog(sde, Properties.Resources.ErrorUnsuitableDataCanNotSaveThem);
                }
            }
        }

        /// <summary>
        /// Same as ResetTachymeters, for the GPS sessions and their deleting flag.
        /// </summary>
        private void ResetTransformations() {
            if (surveyGPSSessions != null) {
                this.transformationCurrentlyDeleting = true;
                this.surveyGPSSessions.Reset();
                this.measuresModified = true;
                this.transformationCurrentlyDeleting = false;
            }
        }

        /// <summary>
        /// Performs an EndEdit() on the data grid view control if current cell is in edit mode.
        /// </summary>
        /// <param name="dataGridViewControl"> Specifies data grid view control</param>
        /// <param name="containerControl">Specifies function where the dataGridViewControl is connected.
        /// This function inherits from container control.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="dataGridViewControl">argument</paramref> or 
        /// <paramref name="containerControl">argument</paramref> are null.</exception>
        private static void EndEditOperationOnDataGridView([NotNull] System.Windows.Forms.DataGridView dataGridViewControl, [NotNull] System.Windows.Forms.ContainerControl containerControl) {
            if (dataGridViewControl == null) {
                throw new ArgumentNullException("dataGridViewControl");
            }
            if (containerControl == null) {
                throw new ArgumentNullException("containerControl");
            }
            // Validation runs for the container first, then EndEdit is called only if the grid is
            // still in edit mode afterwards.
            containerControl.Validate();
            if (dataGridViewControl.IsCurrentCellInEditMode) {
                dataGridViewControl.EndEdit();
            }
        }

        /// <summary>
        /// Same save sequence for the control distance project; nothing is saved when the project
        /// was never loaded.
        /// </summary>
        private void SaveControlDistanceMeasures() {
            EndEditOperationOnDataGridView(this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData, this.MeasurementControlDistanceData);
            if (surveyControlDistanceProject != null) {
                try {
                    using (this.SurveyApplication.DataObject.SurveyHelper.InitiateDrawBurst()) {
                        surveyControlDistanceProject.SaveInTransaction();
                    }
                    this.measuresModified = true;
                }
                catch (SurveyDataException sde) {
                    ExceptionHandlingManager.ShowDataDialog(sde, Properties.Resources.ErrorUnsuitableDataCanNotSaveThem);
                }
            }
        }

        /// <summary>
        /// Unlike the tachymeter and transformation resets, no deleting flag is raised around this
        /// Reset.
        /// </summary>
        private void ResetControlDistanceMeasures() {
            if (surveyControlDistanceProject != null) {
                this.surveyControlDistanceProject.Reset();
                this.measuresModified = true;
            }
        }

        /// <summary>
        /// Prompts only for the tab that is selected at this moment, and only when its current
        /// object (and, for stations and sessions, its measures) exist; changes on other tabs were
        /// prompted for when the user left them.
        /// </summary>
        private void MeasurementModifiedStatus() {
            if (TabItemTachymeter != null && TabItemTachymeter.IsSelected && this.surveyTachymeterStation != null && this.surveyTachymeterMeasures != null) {
                this.TachymeterModifiedStatus();
            } else if (TabItemTransformation != null && TabItemTransformation.IsSelected && this.surveyGPSSession != null && this.surveyGPSMeasures != null) {
                this.TransformationModifiedStatus();
            } else if (TabItemControlDistance != null && TabItemControlDistance.IsSelected && this.surveyControlDistanceProject != null) {
                this.ControlDistanceModifiedStatus();
            }
        }

        /// <summary>
        /// Asks Yes/No with the station Identifier in the message: Yes saves all stations and No
        /// resets all stations. Nothing happens when the selected station is unchanged.
        /// </summary>
        private void TachymeterModifiedStatus() {
            if (this.TachymeterModified) {
                if (MessageBox.Show(string.Format(Properties.Resources.SavingCurrentTachymeterChanges, this.surveyTachymeterStation.Identifier), Properties.Resources.SavingCurrentTachymeterChangesTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                    this.SaveTachymeters();
                } else {
                    this.ResetTachymeters();
                }
            }
        }

        /// <summary>
        /// Same prompt for the selected GPS session, named by its IntelsenseName; Yes saves and No
        /// resets all sessions.
        /// </summary>
        private void TransformationModifiedStatus() {
            if (this.TransformationModified) {
                if (MessageBox.Show(string.Format(Properties.Resources.SavingCurrentTransformationChanges, this.surveyGPSSession.IntelsenseName), Properties.Resources.SavingCurrentTransformationChangesTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                    this.SaveTransformations();
                } else {
                    this.ResetTransformations();
                }
            }
        }

        /// <summary>
        /// Same prompt for the control distance project, with no name in the message.
        /// </summary>
        private void ControlDistanceModifiedStatus() {
            if (this.ControlDistanceModified) {
                if (MessageBox.Show(Properties.Resources.SavingCurrentControlDistanceChanges, Properties.Resources.SavingCurrentControlDistanceChangesTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                    this.SaveControlDistanceMeasures();
                } else {
                    this.ResetControlDistanceMeasures();
                }
            }
        }

        /// <summary>
        /// Gate for every edit of tachymeter or transformation data. When the project is at
        /// FindIdenticalPoints or any later step, the user must confirm: Yes resets the calculation
        /// step, navigates to FindReferencePoints, refreshes the navigation links and returns true,
        /// while No returns false. An earlier step returns true without asking. Example: with the
        /// current step equal to FindIdenticalPoints, a cell edit prompts.
        /// </summary>
        private bool ContinueModifyingData() {
            bool result = false;
            if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.FindIdenticalPoints) {
                if (MessageBox.Show(Properties.Resources.InvalidateComputationModifyData, Properties.Resources.InvalidateComputationModifyDataTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                    this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.ResetCalculationStep();
                    this.SurveyApplication.DataObject.NavigationPanel.NavigateTo(this.SurveyApplication.DataObject.NavigationPanel.FindReferencePoints);
                    this.SurveyApplication.UpdateNavigationLinks();
                    result = true;
                } else {
                    result = false;
                }
            }
            else {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Control distance counterpart with the Calculate threshold; a Yes answer resets to the
        /// identical point step and navigates to FindConnectingPoints.
        /// </summary>
        private bool ContinueModifyingDataControlDistance() {
            bool result = false;
            if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= CalculationSteps.Calculate) {
                if (MessageBox.Show(Properties.Resources.InvalidateComputationModifyDataCalculateStep, Properties.Resources.InvalidateComputationModifyDataTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                    this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.ResetToIdenticalPointStep();
                    this.SurveyApplication.DataObject.NavigationPanel.NavigateTo(this.SurveyApplication.DataObject.NavigationPanel.FindConnectingPoints);
                    result = true;
                } else {
                    result = false;
                }
            } else {
                result = true;
            }
            return result;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Loading waits for the first render. If it is cancelled, the whole tab control is
        /// disabled and nothing else runs. Without a selector, a combo box with exactly two entries
        /// gets index 1 selected, and a station combo with one entry while the session combo has
        /// more switches to the Transformation tab.
        /// </summary>
        private void OnMeasurementContentRendered(object sender, EventArgs e) {
            try {
                if (LoadMeasurementData() == false) {
                    this.MeasurementTabControl.IsEnabled = false;
                    return;
                }

                if (dialogContentSelector != null) {
                    InitializeContentOfDialog();
                }
                else {
                    if (this.SurveyTachymeterStationsComboBox.Items.Count == 2) {
                        SurveyTachymeterStationsComboBox.SelectedIndex = 1;
                    }
                    if (this.SurveyTachymeterStationsComboBox.Items.Count == 1 && this.SurveyTransformationSessionComboBox.Items.Count > 1) {
                        this.TabItemTransformation.IsSelected = true;
                    }
                    if (this.SurveyTransformationSessionComboBox.Items.Count == 2) {
                        SurveyTransformationSessionComboBox.SelectedIndex = 1;
                    }
                }

                // Runs after any selection made above, so for one entry or more than two it
                // overrides the expander state that the selection handler applied; with exactly
                // two entries that state is kept. Example: five stations with one chosen by the
                // selector end with the tachymeter expander collapsed.
                if (this.SurveyTachymeterStationsComboBox.Items.Count > 2 || this.SurveyTachymeterStationsComboBox.Items.Count == 1) {
                    this.TachymeterExpander.IsExpanded = false;
                }
                if (this.SurveyTransformationSessionComboBox.Items.Count > 2 || this.SurveyTransformationSessionComboBox.Items.Count == 1) {
                    this.TransformationExpander.IsExpanded = false;
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// SelectionChanged is a bubbling routed event, so this also runs for selection changes
        /// inside the tab contents; the comparisons with previousSelectedTabItem and IsSelected
        /// make such calls change nothing when the outer tab stayed the same.
        /// </summary>
        private void OnMeasurementTabControlSelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                // check which element was previously enabled before change of tabs
                if (previousSelectedTabItem == TabItems.Tachymeter && TabItemTachymeter.IsSelected == false && this.surveyTachymeterStation != null && this.surveyTachymeterMeasures != null) {
                    this.TachymeterModifiedStatus();
                }
                else if (previousSelectedTabItem == TabItems.Transformation && TabItemTransformation.IsSelected == false && this.surveyGPSSession != null && this.surveyGPSMeasures != null) {
                    this.TransformationModifiedStatus();
                }
                else if (previousSelectedTabItem == TabItems.ControlDistance && TabItemControlDistance.IsSelected == false && this.surveyControlDistanceProject != null) {
                    this.ControlDistanceModifiedStatus();
                }

                // Load control distance elements if not already loaded
                if (this.TabItemControlDistance.IsSelected == true && this.previousSelectedTabItem != TabItems.ControlDistance) {
                    this.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, (GenericDelegate)(() => {
                        if (!this.LoadMeasurementDataControlDistanceLazy()) {
                            this.MeasurementTabControl.IsEnabled = false;
                        }
                    }));
                }

                // Records the tab now selected for the next change.
                if (TabItemTachymeter.IsSelected) {
                    previousSelectedTabItem = TabItems.Tachymeter;
                }
                else if (TabItemTransformation.IsSelected) {
                    previousSelectedTabItem = TabItems.Transformation;
                }
                else if (TabItemControlDistance.IsSelected) {
                    previousSelectedTabItem = TabItems.ControlDistance;
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Order matters: the old station is offered for saving first (unless a reset or removal is
        /// running), its PreSetValue handler is unhooked, and only then is the new selection read
        /// and wrapped. A station gets the saved expander state, a new wrapper as the expander's
        /// data context, re-mediated validation rules and both grids bound to its measures; a null
        /// selection collapses the expander and unbinds the grids.
        /// </summary>
        private void OnSurveyTachymeterStationsChanged(object sender, SelectionChangedEventArgs args) {
            try {
                if (this.surveyTachymeterStation != null && !this.tachymeterCurrentlyDeleting) {
                    this.TachymeterModifiedStatus();
                }
                if (this.tachymeterWrapperPreSetValueEvent.HasValue) {
                    this.tachymeterWrapperPreSetValueEvent.Value.Key.PreSetValue -= this.tachymeterWrapperPreSetValueEvent.Value.Value;
                    this.tachymeterWrapperPreSetValueEvent = null;
                }
                this.surveyTachymeterStation = this.SurveyTachymeterStationsComboBox.SelectedItem as SurveyTachymeterStation;
                if (this.surveyTachymeterStation != null) {
                    if (this.TachymeterExpander != null && this.TachymeterExpander.IsExpanded != this.SurveyApplication.DataObject.UserSettings.MeasurementTachymeterExpanderIsExpanded) {
                        this.TachymeterExpander.IsExpanded = this.SurveyApplication.DataObject.UserSettings.MeasurementTachymeterExpanderIsExpanded;
                    }
                    // A new wrapper is created for every selection; the pair stored below is what
                    // lets the next selection change or the closing remove exactly this
                    // subscription.
                    DynamicLayerWrapper wrapper = new DynamicLayerWrapper(this.surveyTachymeterStation);
                    wrapper.PreSetValue += new DynamicLayerWrapper.PropertyCancelEventHandler(this.OnPresetValue);
                    this.tachymeterWrapperPreSetValueEvent = new KeyValuePair<DynamicLayerWrapper, DynamicLayerWrapper.PropertyCancelEventHandler>(wrapper, this.OnPresetValue);
                    this.TachymeterExpander.DataContext = wrapper;
                    this.TachymeterValidationRuleMediator.Mediate();

                    this.surveyTachymeterMeasures = this.surveyTachymeterStation.TachymeterMeasures;
                    if (this.surveyTachymeterMeasures != null) {
                        this.MeasurementTachymeterData.dataGridMeasurementTachymeterData.DataSource = this.surveyTachymeterMeasures;
                        this.MeasurementTachymeterResults.dataGridMeasurementTachymeterResults.DataSource = this.surveyTachymeterMeasures;
                        // Highlighting from dialogContentSelector is applied only the first time
                        // measures are bound.
                        if (!tachymeterFirstTimeLoaded) {
                            this.SelectDataGridViewRowsMeasurement(this.MeasurementTachymeterData.dataGridMeasurementTachymeterData);
                            tachymeterFirstTimeLoaded = true;
                        }
                    }
                } else {
                    // surveyTachymeterStation is already null here, so
                    // OnTachymeterExpanderExpandChanged does not write this collapse into the user
                    // settings.
                    if (this.TachymeterExpander != null && this.TachymeterExpander.IsExpanded) {
                        this.TachymeterExpander.IsExpanded = false;
                    }
                    if (this.surveyTachymeterMeasures != null) {
                        this.surveyTachymeterMeasures = null;
                    }
                    if (this.MeasurementTachymeterData != null && this.MeasurementTachymeterData.dataGridMeasurementTachymeterData.DataSource != null) {
                        this.MeasurementTachymeterData.dataGridMeasurementTachymeterData.DataSource = null;
                    }
                    if (this.MeasurementTachymeterData != null && this.MeasurementTachymeterResults.dataGridMeasurementTachymeterResults.DataSource != null) {
                        this.MeasurementTachymeterResults.dataGridMeasurementTachymeterResults.DataSource = null;
                    }
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Same sequence as OnSurveyTachymeterStationsChanged for GPS sessions, except that the
        /// wrapper becomes the data context of TransformationSessionGroupBox rather than of the
        /// expander.
        /// </summary>
        private void OnSurveyTransformationSessionChanged(object sender, SelectionChangedEventArgs args) {
            try {
                if (this.surveyGPSSession != null && !this.transformationCurrentlyDeleting) {
                    this.TransformationModifiedStatus();
                }
                if (this.transformationWrapperPreSetValueEvent.HasValue) {
                    this.transformationWrapperPreSetValueEvent.Value.Key.PreSetValue -= this.transformationWrapperPreSetValueEvent.Value.Value;
                    this.transformationWrapperPreSetValueEvent = null;
                }
                this.surveyGPSSession = this.SurveyTransformationSessionComboBox.SelectedItem as SurveyGPSSession;
                if (this.surveyGPSSession != null) {
                    if (this.TransformationExpander != null && this.TransformationExpander.IsExpanded != this.SurveyApplication.DataObject.UserSettings.MeasurementTransformationExpanderIsExpanded) {
                        this.TransformationExpander.IsExpanded = this.SurveyApplication.DataObject.UserSettings.MeasurementTransformationExpanderIsExpanded;
                    }
                    DynamicLayerWrapper wrapper = new DynamicLayerWrapper(this.surveyGPSSession);
                    wrapper.PreSetValue += new DynamicLayerWrapper.PropertyCancelEventHandler(this.OnPresetValue);
                    this.transformationWrapperPreSetValueEvent = new KeyValuePair<DynamicLayerWrapper, DynamicLayerWrapper.PropertyCancelEventHandler>(wrapper, this.OnPresetValue);

                    this.TransformationSessionGroupBox.DataContext = wrapper;
                    this.TransformationValidationRuleMediator.Mediate();

                    this.surveyGPSMeasures = this.surveyGPSSession.GPSMeasures;
                    if (this.surveyGPSMeasures != null) {
                        this.MeasurementTransformationData.dataGridMeasurementTransformationData.DataSource = this.surveyGPSMeasures;
                        this.MeasurementTransformationResults.dataGridMeasurementTransformationResults.DataSource = this.surveyGPSMeasures;
                        if (!transformationFirstTimeLoaded) {
                            this.SelectDataGridViewRowsMeasurement(this.MeasurementTransformationData.dataGridMeasurementTransformationData);
                            transformationFirstTimeLoaded = true;
                        }
                    }
                } else {
                    // surveyGPSSession is already null here, so this collapse is not stored as the
                    // user's expander setting.
                    if (this.TransformationExpander != null && this.TransformationExpander.IsExpanded) {
                        this.TransformationExpander.IsExpanded = false;
                    }
                    if (this.surveyGPSMeasures != null) {
                        this.surveyGPSMeasures = null;
                    }
                    if (this.MeasurementTransformationData != null && this.MeasurementTransformationData.dataGridMeasurementTransformationData.DataSource != null) {
                        this.MeasurementTransformationData.dataGridMeasurementTransformationData.DataSource = null;
                    }
                    if (this.MeasurementTransformationResults != null && this.MeasurementTransformationResults.dataGridMeasurementTransformationResults.DataSource != null) {
                        this.MeasurementTransformationResults.dataGridMeasurementTransformationResults.DataSource = null;
                    }
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Binds the loaded control distance project: it is wrapped in a DynamicLayerWrapper that
        /// becomes the data context of the whole Control Distance tab, a PreSetValue lambda gates
        /// value changes through ContinueModifyingDataControlDistance, and both grids are bound to
        /// the same measures collection. It is called only after the lazy load creates the project,
        /// which happens at most once before closing.
        /// </summary>
        private void SetDataSurveyControlDistanceMeasures() {
            if (this.surveyControlDistanceProject != null) {
                DynamicLayerWrapper wrapper = new DynamicLayerWrapper(this.surveyControlDistanceProject);
                // Same logic as OnPresetValue but with the Calculate threshold; being a lambda,
                // the delegate is stored below so it can be removed later.
                DynamicLayerWrapper.PropertyCancelEventHandler wrapperValue = (sender, e) => {
                    try {
                        if (!this.dynamicLayerComboBoxCurrentlyResetting) {
                            bool continueModifyingData = ContinueModifyingDataControlDistance();
                            if (continueModifyingData) {
                                e.Cancel = false;
                            }else {
                                e.Cancel = true;
                            }
                            this.dynamicLayerContinueFirstTime = true;
                        }
                    }catch (Exception exception) {
                        ExceptionHandlingManager.ShowExceptionDialog(exception);
                    }
                };
                wrapper.PreSetValue += wrapperValue;
                this.controlDistanceWrapperPreSetValueEvent = new KeyValuePair<DynamicLayerWrapper, DynamicLayerWrapper.PropertyCancelEventHandler>(wrapper, wrapperValue);

                this.TabItemControlDistance.DataContext = wrapper;
                this.ControlDistanceValidationRuleMediator.Mediate();

                this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData.DataSource = this.surveyControlDistanceProject.SurveyControlDistanceMeasures;
                this.MeasurementControlDistanceResults.dataGridMeasurementControlDistanceResults.DataSource = this.surveyControlDistanceProject.SurveyControlDistanceMeasures;
                if (!controldistanceFirstTimeLoaded) {
                    this.SelectDataGridViewRowsMeasurement(this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData);
                    controldistanceFirstTimeLoaded = true;
                }
            }
        }

        /// <summary>
        /// Stores the expander state as the user preference only while a station is selected, so
        /// collapses made with nothing selected leave the saved setting alone; the comparison
        /// avoids writing an unchanged value.
        /// </summary>
        private void OnTachymeterExpanderExpandChanged(object sender, RoutedEventArgs e) {
            if (this.surveyTachymeterStation != null && this.TachymeterExpander != null && this.SurveyApplication.DataObject.UserSettings.MeasurementTachymeterExpanderIsExpanded != this.TachymeterExpander.IsExpanded) {
                this.SurveyApplication.DataObject.UserSettings.MeasurementTachymeterExpanderIsExpanded = this.TachymeterExpander.IsExpanded;
            }
        }

        private void OnTransformationExpanderExpandChanged(object sender, RoutedEventArgs e) {
            if (this.surveyGPSSession != null && this.TransformationExpander != null && this.SurveyApplication.DataObject.UserSettings.MeasurementTransformationExpanderIsExpanded != this.TransformationExpander.IsExpanded) {
                this.SurveyApplication.DataObject.UserSettings.MeasurementTransformationExpanderIsExpanded = this.TransformationExpander.IsExpanded;
            }
        }

        /// <summary>
        /// PreSetValue gate for station and session properties: a No answer cancels the value
        /// change. The prompt is skipped while a combo box target is being reset, and after any
        /// prompt dynamicLayerContinueFirstTime is set so that the next text or combo change
        /// re-syncs its control. An exception is shown in a dialog, leaving e.Cancel as it was.
        /// </summary>
        private void OnPresetValue(object sender, CancelEventArgs e) {
            try {
                if (!this.dynamicLayerComboBoxCurrentlyResetting) {
                    bool continueModifyingData = ContinueModifyingData();
                    if (continueModifyingData) {
                        e.Cancel = false;
                    }else {
                        e.Cancel = true;
                    }
                    this.dynamicLayerContinueFirstTime = true;
                }
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Text change entry point gated at FindIdenticalPoints; the StepCalculate variant below
        /// uses the Calculate step instead.
        /// </summary>
        private void OnTextBoxTextChanged(object sender, TextChangedEventArgs e) {
            this.OnTextBoxTextChangedStep(sender, e, CalculationSteps.FindIdenticalPoints);
        }

        private void OnTextBoxTextChangedStepCalculate(object sender, TextChangedEventArgs e) {
            this.OnTextBoxTextChangedStep(sender, e, CalculationSteps.Calculate);
        }

        /// <summary>
        /// Re-syncs the text box with its binding through DynamicLayerWrapperUtil once after a
        /// prompt, while the project step is still at or past stepToCheck. Example: with
        /// stepToCheck FindIdenticalPoints, the project at that step and a prompt just answered,
        /// UpdateTextBoxTarget runs and the flag is cleared, so the next keystroke does nothing
        /// here.
        /// </summary>
        private void OnTextBoxTextChangedStep(object sender, TextChangedEventArgs e, CalculationSteps stepToCheck) {
            try {
                TextBox textBox = sender as TextBox;
                if (textBox != null && this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= stepToCheck && this.dynamicLayerContinueFirstTime) {
                    DynamicLayerWrapperUtil.UpdateTextBoxTarget(textBox);
                    this.dynamicLayerContinueFirstTime = false;
                }
            }catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnComboBoxSelectionChanged(object sender, SelectionChangedEventArgs args) {
            this.OnComboBoxSelectionChangedStep(sender, args, CalculationSteps.FindIdenticalPoints);
        }

        private void OnComboBoxSelectionChangedStepCalculate(object sender, SelectionChangedEventArgs args) {
            this.OnComboBoxSelectionChangedStep(sender, args, CalculationSteps.Calculate);
        }

        /// <summary>
        /// Same as the text box variant, but dynamicLayerComboBoxCurrentlyResetting is raised
        /// around the update so that the PreSetValue handlers do not prompt for the value change
        /// the update itself makes.
        /// </summary>
        private void OnComboBoxSelectionChangedStep(object sender, SelectionChangedEventArgs args, CalculationSteps stepToCheck) {
            try {
                ComboBox comboBox = sender as ComboBox;
                if (comboBox != null && this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.CurrentCalculationStep >= stepToCheck && this.dynamicLayerContinueFirstTime) {
                    this.dynamicLayerComboBoxCurrentlyResetting = true;
                    DynamicLayerWrapperUtil.UpdateComboBoxTarget(comboBox);
                    this.dynamicLayerContinueFirstTime = false;
                    this.dynamicLayerComboBoxCurrentlyResetting = false;
                }
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Runs the FindIdenticalPoints combo gate first, then passes the chosen instrument's
        /// distance and angle units to the data grid that belongs to the instrument combo that
        /// raised the event; nothing is set unless an instrument is selected and both data controls
        /// exist.
        /// </summary>
        private void OnComboBoxInstrumentSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs args) {
            try {
                this.OnComboBoxSelectionChanged(sender, args);
                ComboBox comboBox = sender as ComboBox;
                if (comboBox != null) {
                    SurveyInstrument comboBoxInstrument = comboBox.SelectedItem as SurveyInstrument;
                    if (comboBoxInstrument != null && this.MeasurementTachymeterData != null && this.MeasurementTransformationData != null) {
                        if (comboBox == this.InstrumentComboBox) {
                            this.MeasurementTachymeterData.dataGridMeasurementTachymeterData.SetInstrumentUnits(comboBoxInstrument.DistanceUnit, comboBoxInstrument.AngleUnit);
                        } else if (comboBox == this.TransformationInstrumentComboBox) {
                            this.MeasurementTransformationData.dataGridMeasurementTransformationData.SetInstrumentUnits(comboBoxInstrument.DistanceUnit, comboBoxInstrument.AngleUnit);
                        }
                    }
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// The edit gate is asked before anything else, so a No leaves the current station
        /// untouched. The current station is then offered for saving, and a new station is created
        /// for the project FID, added, given the default identifier and selected by SessionFID,
        /// which lets OnSurveyTachymeterStationsChanged bind it. The identifier box is focused with
        /// its text selected, ready to be overwritten.
        /// </summary>
        private void OnTachymeterNewClicked(object sender, RoutedEventArgs args) {
            try {
                bool continueModifyingData = this.ContinueModifyingData();
                if (continueModifyingData) {
                    if (this.surveyTachymeterStation != null) {
                        this.TachymeterModifiedStatus();
                    }
                    SurveyTachymeterStation tachymeterStation = SurveyTachymeterStation.Create(this.SurveyApplication.DataObject.TBConnection, this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID);
                    this.surveyTachymeterStations.Add(tachymeterStation);
                    tachymeterStation.Identifier = Properties.Resources.NewTachymeterDefaultIdentifier;
                    this.SurveyTachymeterStationsComboBox.SelectedValue = tachymeterStation.SessionFID;
                    this.TachymeterExpander.IsExpanded = true;
                    this.TachymeterIdentifier.Focus();
                    this.TachymeterIdentifier.SelectAll();
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// The deletion is confirmed by identifier before the edit gate, so at FindIdenticalPoints
        /// or later the user answers two prompts. After removal the whole station collection is
        /// saved, so the deletion is persisted without a separate save click.
        /// </summary>
        private void OnTachymeterDeleteClicked(object sender, RoutedEventArgs args) {
            try {
                if (this.SurveyTachymeterStationsComboBox.SelectedValue != null) {
                    if (MessageBox.Show(string.Format(Properties.Resources.TachymeterDeleteStation, this.surveyTachymeterStation.Identifier), Properties.Resources.TachymeterDeleteStationTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                        bool continueModifyingData = this.ContinueModifyingData();
                        if (continueModifyingData) {
                            this.RemoveTachymeter(this.surveyTachymeterStation);
                            this.SaveTachymeters();
                        }
                    }
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Like OnTachymeterNewClicked for GPS sessions, without setting an identifier or moving
        /// the focus.
        /// </summary>
        private void OnTransformationNewClicked(object sender, RoutedEventArgs args) {
            try {
                bool continueModifyingData = this.ContinueModifyingData();
                if (continueModifyingData) {
                    if (this.surveyGPSSession != null) {
                        this.TransformationModifiedStatus();
                    }
                    SurveyGPSSession gpsSession = SurveyGPSSession.Create(this.SurveyApplication.DataObject.TBConnection, this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID);
                    this.surveyGPSSessions.Add(gpsSession);
                    this.SurveyTransformationSessionComboBox.SelectedValue = gpsSession.SessionFID;
                    this.TransformationExpander.IsExpanded = true;
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Confirms and gates like OnTachymeterDeleteClicked, then removes the session and calls
        /// Save on the session collection.
        /// </summary>
        private void OnTransformationDeleteClicked(object sender, RoutedEventArgs args) {
            try {
                if (this.SurveyTransformationSessionComboBox.SelectedValue != null) {
                    if (MessageBox.Show(string.Format(Properties.Resources.TransformationDeleteStation, this.surveyGPSSession.IntelsenseName), Properties.Resources.TransformationDeleteStationTitle, MessageBoxButton.YesNo) == MessageBoxResult.Yes) {
                        bool continueModifyingData = this.ContinueModifyingData();
                        if (continueModifyingData) {
                            this.RemoveTransformation(this.surveyGPSSession);
                            this.surveyGPSSessions.Save();
                        }
                    }
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Holds the deleting flag across Remove, so that a selection change raised by it does not
        /// offer the removed station for saving.
        /// </summary>
        private void RemoveTachymeter(SurveyTachymeterStation surveyTachymeterStation) {
            this.tachymeterCurrentlyDeleting = true;
            this.surveyTachymeterStations.Remove(surveyTachymeterStation);
            this.measuresModified = true;
            this.tachymeterCurrentlyDeleting = false;
        }

        private void RemoveTransformation(SurveyGPSSession surveyGPSSession) {
            this.transformationCurrentlyDeleting = true;
            this.surveyGPSSessions.Remove(surveyGPSSession);
            this.measuresModified = true;
            this.transformationCurrentlyDeleting = false;
        }

        /// <summary>
        /// Sets the detail points of the selected station's measures active after the edit gate;
        /// nothing happens when no station is bound. The three handlers below follow the same
        /// pattern.
        /// </summary>
        private void OnTachymeterActivateDetailPointsClicked(object sender, EventArgs e) {
            try {
                bool continueModifyingData = this.ContinueModifyingData();
                if (continueModifyingData && this.surveyTachymeterMeasures != null) {
                    this.surveyTachymeterMeasures.SetDetailPointActive();
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnTachymeterInactivateDetailPointsClicked(object sender, EventArgs e) {
            try {
                bool continueModifyingData = this.ContinueModifyingData();
                if (continueModifyingData && this.surveyTachymeterMeasures != null) {
                    this.surveyTachymeterMeasures.SetDetailPointInactive();
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnTransformationActivateDetailPointsClicked(object sender, EventArgs e) {
            try {
                bool continueModifyingData = this.ContinueModifyingData();
                if (continueModifyingData && this.surveyGPSMeasures != null) {
                    this.surveyGPSMeasures.SetDetailPointActive();
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnTransformationInactivateDetailPointsClicked(object sender, EventArgs e) {
            try {
                bool continueModifyingData = this.ContinueModifyingData();
                if (continueModifyingData && this.surveyGPSMeasures != null) {
                    this.surveyGPSMeasures.SetDetailPointInactive();
                }
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Control distance detail point toggles use the later Calculate-step gate instead of
        /// FindIdenticalPoints.
        /// </summary>
        private void OnControlDistanceActivateDetailPointsClicked(object sender, EventArgs e) {
            try {
                bool continueModifyingDataControlDistance = this.ContinueModifyingDataControlDistance();
                if (continueModifyingDataControlDistance && this.surveyControlDistanceProject != null) {
                    this.surveyControlDistanceProject.SurveyControlDistanceMeasures.SetDetailPointActive();
                }
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnControlDistanceInactivateDetailPointsClicked(object sender, EventArgs e) {
            try {
                bool continueModifyingDataControlDistance = this.ContinueModifyingDataControlDistance();
                if (continueModifyingDataControlDistance && this.surveyControlDistanceProject != null) {
                    this.surveyControlDistanceProject.SurveyControlDistanceMeasures.SetDetailPointInactive();
                }
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Save buttons go straight to the save methods; a SurveyDataException is handled there,
        /// and any other exception is shown here.
        /// </summary>
        private void OnTachymeterButtonSaveClicked(object sender, EventArgs e) {
            try {
                this.SaveTachymeters();
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnTransformationButtonSaveClicked(object sender, EventArgs e) {
            try {
                this.SaveTransformations();
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnControlDistanceButtonSaveClicked(object sender, EventArgs e) {
            try {
                this.SaveControlDistanceMeasures();
            }catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Closing order: base.OnClosing runs first, then grid edits are committed on all three
        /// tabs and only the selected tab's unsaved changes are prompted for. The field point cache
        /// is then reset if anything was saved, reset or removed during the dialog, and finally
        /// data and handlers are released and navigation is asked to requery.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e) {
            base.OnClosing(e);

            // check for modified data
            EndEditOperationOnDataGridView(this.MeasurementTachymeterData.dataGridMeasurementTachymeterData, this.MeasurementTachymeterData);
            EndEditOperationOnDataGridView(this.MeasurementTransformationData.dataGridMeasurementTransformationData, this.MeasurementTransformationData);
            EndEditOperationOnDataGridView(this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData, this.MeasurementControlDistanceData);
            this.MeasurementModifiedStatus();

            // The field point cache is reset once here rather than after each save or removal.
            if (this.measuresModified) {
                this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.ResetFieldPointCache();
                this.measuresModified = false;
            }

            // RemoveMeasurementData runs while the selection handlers are still attached;
            // RemoveMeasurementHandlers follows.
            this.RemoveMeasurementData();
            this.RemoveMeasurementHandlers();

            // Lets the navigation panel re-evaluate its navigation state after measures and the
            // calculation step may have changed.
            this.SurveyApplication.DataObject.NavigationPanel.ForceCanNavigateRequery();
        }

        /// <summary>
        /// Closing goes through OnClosing, which does the prompting and the cleanup.
        /// </summary>
        private void OnCancel(object sender, RoutedEventArgs args) {
            try {
                this.Close();
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnHelpClicked(object sender, RoutedEventArgs args) {
            try {
                this.SurveyApplication.Document.Application.ShowHelp(Properties.Resources.Help_SurveyMeasurement);
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Cancels the cell edit when the user declines to invalidate the calculation; shared by
        /// the tachymeter and transformation grids.
        /// </summary>
        private void OnDataGridMeasurementDataCellBeginEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e) {
            try {
                e.Cancel = !this.ContinueModifyingData();
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Cancels the row deletion on a No answer to the same gate.
        /// </summary>
        private void OnDataGridMeasurementDataUserDeletingRow(object sender, System.Windows.Forms.DataGridViewRowCancelEventArgs e) {
            try {
                e.Cancel = !this.ContinueModifyingData();
            }
            catch (Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Control distance grid counterparts, gated at the Calculate step.
        /// </summary>
        private void OnDataGridMeasurementControlDistanceDataCellBeginEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e) {
            try {
                e.Cancel = !this.ContinueModifyingDataControlDistance();
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnDataGridMeasurementControlDistanceDataUserDeletingRow(object sender, System.Windows.Forms.DataGridViewRowCancelEventArgs e) {
            try {
                e.Cancel = !this.ContinueModifyingDataControlDistance();
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Reacts only to a switch with exactly one removed and one added item that are these two
        /// tab items; selection changes bubbling up from controls inside the tabs fail the TabItem
        /// comparisons and are ignored. Data to results copies the data grid selection to the
        /// results grid, and results to data copies it back.
        /// </summary>
        private void OnTachymeterDataResultsTabControlSelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1) {
                    TabItem removedTabItem = e.RemovedItems[0] as TabItem;
                    TabItem addedTabItem = e.AddedItems[0] as TabItem;
                    if (removedTabItem == this.TachymeterDataTabItem && addedTabItem == this.TachymeterResultsTabItem) {
                        this.SelectDataGridViewRowsDataResults(this.MeasurementTachymeterData.dataGridMeasurementTachymeterData, this.MeasurementTachymeterResults.dataGridMeasurementTachymeterResults, TabItems.Tachymeter);
                    } else if (removedTabItem == this.TachymeterResultsTabItem && addedTabItem == this.TachymeterDataTabItem) {
                        this.SelectDataGridViewRowsDataResults(this.MeasurementTachymeterResults.dataGridMeasurementTachymeterResults, this.MeasurementTachymeterData.dataGridMeasurementTachymeterData, TabItems.Tachymeter);
                    }
                }
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnTransformationDataResultsTabControlSelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1) {
                    TabItem removedTabItem = e.RemovedItems[0] as TabItem;
                    TabItem addedTabItem = e.AddedItems[0] as TabItem;
                    if (removedTabItem == this.TransformationDataTabItem && addedTabItem == this.TransformationResultsTabItem) {
                        this.SelectDataGridViewRowsDataResults(this.MeasurementTransformationData.dataGridMeasurementTransformationData, this.MeasurementTransformationResults.dataGridMeasurementTransformationResults, TabItems.Transformation);
                    } else if (removedTabItem == this.TransformationResultsTabItem && addedTabItem == this.TransformationDataTabItem) {
                        this.SelectDataGridViewRowsDataResults(this.MeasurementTransformationResults.dataGridMeasurementTransformationResults, this.MeasurementTransformationData.dataGridMeasurementTransformationData, TabItems.Transformation);
                    }
                }
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        private void OnControlDistanceDataResultsTabControlSelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {
                if (e.AddedItems.Count == 1 && e.RemovedItems.Count == 1) {
                    TabItem removedTabItem = e.RemovedItems[0] as TabItem;
                    TabItem addedTabItem = e.AddedItems[0] as TabItem;
                    if (removedTabItem == this.ControlDistanceDataTabItem && addedTabItem == ControlDistanceResultsTabItem) {
                        this.SelectDataGridViewRowsDataResults(this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData, this.MeasurementControlDistanceResults.dataGridMeasurementControlDistanceResults, TabItems.ControlDistance);
                    }else if (removedTabItem == this.ControlDistanceResultsTabItem && addedTabItem == this.ControlDistanceDataTabItem) {
                        this.SelectDataGridViewRowsDataResults(this.MeasurementControlDistanceResults.dataGridMeasurementControlDistanceResults, this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData, TabItems.ControlDistance);
                    }
                }
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        public static RoutedCommand ControlDistanceAddFromMapCommand {
            get { return controlDistanceAddFromMapCommand; }
        }

        /// <summary>
        /// Enabled only when a document is open, the currently running product is not Product.View
        /// and the survey helper reports a connected graphic.
        /// </summary>
        private void OnCanControlDistanceAddFromMap(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = (this.SurveyApplication.Document != null)
                && (Product.View != ProductInfo.CurrentlyRunning)
                && (this.SurveyApplication.DataObject.SurveyHelper.IsGraphicConnected());
        }

        /// <summary>
        /// Does nothing until the control distance project is loaded. Pending grid edits are
        /// committed and the Calculate-step gate is asked before any picking. Picking runs inside
        /// the scope returned by Deactivate, and the window takes focus again afterwards whether or
        /// not a distance was created.
        /// </summary>
        private void OnControlDistanceAddFromMap(object sender, ExecutedRoutedEventArgs args) {
            try {
                if (this.surveyControlDistanceProject == null) {
                    return;
                }
                EndEditOperationOnDataGridView(this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData, this.MeasurementControlDistanceData);
                if (!this.ContinueModifyingDataControlDistance()) {
                    return;
                }
                SurveyControlDistanceMeasure newControlDistance;
                using (this.Deactivate()) {
                    newControlDistance = this.CreateControlDistance();
                }
                this.Focus();
                if (newControlDistance != null) {
                    DataGridViewSurveyCustom gridView = this.MeasurementControlDistanceData.dataGridMeasurementControlDistanceData;
                    try {
                        // Puts the Distance column of the second-to-last row into edit mode, e.g.
                        // row index 4 when the grid has 6 rows; a failure here, such as a missing
                        // column, is ignored because the measure has already been added.
                        gridView.CurrentCell = gridView["ColumnDistance", gridView.RowCount - 2];
                        gridView.BeginEdit(false);
                    } catch {
                    }
                }
            }catch(Exception exception) {
                ExceptionHandlingManager.ShowExceptionDialog(exception);
            }
        }

        /// <summary>
        /// Asks for a start point and then an end point on the map; a failed or empty pick at
        /// either prompt returns null. An end point that breaks a rule is reported on the command
        /// line and asked for again while the start point is kept. A passing pair becomes a new
        /// measure added through IBindingList.AddNew.
        /// </summary>
        private SurveyControlDistanceMeasure CreateControlDistance() {
            SurveyFieldPoint fromPoint;
            Feature fromFeature;
            Point2D? fromPointCoords;
            string fromPointNumber;
            do {
                if (!SelectControlDistancePointFeatureFromMap(Properties.Resources.ControlDistanceSelectTheStartPoint, out fromPoint, out fromFeature, out fromPointCoords, out fromPointNumber)) {
                    return null;
                }
                // Neither a field point nor coordinates came back, e.g. a feature without point
                // geometry and without a picked location.
                if (fromPoint == null && !fromPointCoords.HasValue) {
                    return null;
                }

                SurveyFieldPoint toPoint;
                Feature toFeature;
                Point2D? toPointCoords;
                string toPointNumber;
                do {
                    if (!SelectControlDistancePointFeatureFromMap(Properties.Resources.ControlDistanceSelectTheEndPoint, out toPoint, out toFeature, out toPointCoords, out toPointNumber)) {
                        return null;
                    }
                    if (toPoint == null && !toPointCoords.HasValue) {
                        return null;
                    }

                    // Because && binds tighter than ||, this refuses the pair when both ends are
                    // the same field point, or when at least one end has coordinates and both
                    // coordinate values are equal. Example: picking one coordinate-only feature
                    // twice gives equal coordinates such as (100, 200) on both ends, and the end
                    // point is asked for again.
                    if (fromPoint != null && fromPoint.Equals(toPoint) || (fromPointCoords.HasValue || toPointCoords.HasValue) && fromPointCoords == toPointCoords) {
                        this.SurveyApplication.DataObject.SurveyHelper.ShowMessageToCommandline(Properties.Resources.NoValidSelectionTheStartAndEndPointNeedToBeDifferent);
                        continue;
                    }

                    // Requires at least one end to be a field point whose PlaniType is not
                    // CalculationPoint; two coordinate ends, or ends that are only
                    // calculation-type points, are refused.
                    if ((fromPoint == null && toPoint == null) || ((fromPoint == null || fromPoint.PlaniType == PointCalcType.CalculationPoint) && (toPoint == null || toPoint.PlaniType == PointCalcType.CalculationPoint))) {
                        this.SurveyApplication.DataObject.SurveyHelper.ShowMessageToCommandline(Properties.Resources.NoValidSelectionTheStartOrEndPointNeedToBeAFieldPoint);
                        continue;
                    }

                    // Refuses the pair when every end is either coordinates only or a
                    // non-calculation field point of Type Eux, so at least one end must be a
                    // calculation-type field point or a field point of another type. Example: a
                    // non-calculation Eux start with a coordinate-only end is refused; with a
                    // calculation-type field point as the end it is accepted.
                    if ((fromPoint == null || (fromPoint.PlaniType != PointCalcType.CalculationPoint && fromPoint.Type == SurveyPointType.Eux)) && (toPoint == null || (toPoint.PlaniType != PointCalcType.CalculationPoint && toPoint.Type == SurveyPointType.Eux))) {
                        this.SurveyApplication.DataObject.SurveyHelper.ShowMessageToCommandline(Properties.Resources.NoValidSelectionTheStartOrEndPointNeedToBeADetailPoint);
                        continue;
                    }

                    break;
                } while (true);

                // AddNew appends to the measures bound to both grids, and the new measure is
                // filled in afterwards: each end from its field point when there is one, otherwise
                // from coordinates (X to E, Y to N) with the picked number or UNKNOWNIDENTIFIER.
                var controlDistance = (SurveyControlDistanceMeasure)((IBindingList)this.surveyControlDistanceProject.SurveyControlDistanceMeasures).AddNew();
                if (fromPoint != null) {
                    controlDistance.FromIdentifier = fromPoint.Identifier;
                    controlDistance.FromFieldCode = fromPoint.FieldCode;
                    controlDistance.FromFieldPointFID = fromPoint.FID;
                }else {
                    controlDistance.FromIdentifier = string.IsNullOrEmpty(fromPointNumber) ? UNKNOWNIDENTIFIER : fromPointNumber;
                    controlDistance.FromE = fromPointCoords.Value.X;
                    controlDistance.FromN = fromPointCoords.Value.Y;
                }

                if (toPoint != null) {
                    controlDistance.ToIdentifier = toPoint.Identifier;
                    controlDistance.ToFieldCode = toPoint.FieldCode;
                    controlDistance.ToFieldPointFID = toPoint.FID;
                } else {
                    controlDistance.ToIdentifier = string.IsNullOrEmpty(toPointNumber) ? UNKNOWNIDENTIFIER : toPointNumber;
                    controlDistance.ToE = toPointCoords.Value.X;
                    controlDistance.ToN = toPointCoords.Value.Y;
                }
                return controlDistance;
            } while (true);
        }

        /// <summary>
        /// Resolves one map pick either to a field point of the current project or to coordinates
        /// with an optional identifier. It returns false only when there is no project or the pick
        /// itself fails. Every out value starts as null, so callers can read them on every path.
        /// </summary>
        private bool SelectControlDistancePointFeatureFromMap(
            string commandLinePrompt, 
            [CanBeNull] out SurveyFieldPoint surveyFieldPoint, 
            [CanBeNull] out Feature selectedFeature, 
            [CanBeNull] out Point2D? selectedPoint, 
            [CanBeNull] out string pointIdentifier) {
            surveyFieldPoint = null;
            pointIdentifier = null;
            selectedFeature = null;
            selectedPoint = null;

            if (this.SurveyApplication.DataObject == null || this.SurveyApplication.DataObject.Cache.SurveyCalculationProject == null) {
                return false;
            }

            SurveyHelper surveyHelper = this.SurveyApplication.DataObject.SurveyHelper;
            Feature feature;
            Point2D? point;
            // Repeats until a pick can be used: a pick with no feature, or a field point that is
            // neither in the project nor resolvable to a calculation point, asks again, while a
            // feature of any other class leaves the loop for the handling below.
            while (true) {
                if (!surveyHelper.SelectTolerantPointFeatureFromMap(commandLinePrompt, out feature, out point)) {
                    return false;
                }
                if (feature != null) {
                    if (!(feature.FeatureClass.Name.Equals("TB_SUR_FIELD_POINT", StringComparison.InvariantCultureIgnoreCase))) {
                        break;
                    }

                    SurveyFieldPoint surveyFieldPointChecked = new SurveyFieldPoint(feature.FeatureClass.Connection, feature);
                    // Membership is tested by the main point's FID, so picking a secondary point
                    // of a project field point yields its main point.
                    if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.FieldPoints.Contains(surveyFieldPointChecked.IsMainPoint ? surveyFieldPointChecked.FID : surveyFieldPointChecked.MainPointFID)) {
                        if (!surveyFieldPointChecked.IsMainPoint) {
                            surveyFieldPointChecked = surveyFieldPointChecked.MainPoint;
                        }
                        surveyFieldPoint = surveyFieldPointChecked;
                        return true;
                    }

                    if (!surveyFieldPointChecked.IsMainPoint) {
                        surveyFieldPointChecked = surveyFieldPointChecked.MainPoint;
                    }

                    // A field point outside the project can still be used by position when its
                    // main point is a calculation point; its identifier and E/N are returned, but
                    // not the field point itself.
                    if (surveyFieldPointChecked.PlaniType == PointCalcType.CalculationPoint) {
                        pointIdentifier = surveyFieldPointChecked.Identifier;
                        selectedPoint = new Point2D(surveyFieldPointChecked.E, surveyFieldPointChecked.N);
                        return true;
                    }
                    surveyHelper.ShowMessageToCommandline(Properties.Resources.NoValidSelectionFieldPointIsNotFromCurrentCalculationProject);
                }
            }

            // A calculation point of the current project resolves to its main field point, walked
            // up once more when that is not itself a main point. One from another project gives
            // its coordinates and, when it has a main point, that point's identifier.
            if (feature.FeatureClass.Name.Equals("TB_SUR_CALC_POINT", StringComparison.InvariantCultureIgnoreCase)) {
                var calculationPoint = new SurveyCalculationPoint(feature.FeatureClass.Connection, feature);
                if (this.SurveyApplication.DataObject.Cache.SurveyCalculationProject.FID == calculationPoint.ProjectFID) {
                    SurveyFieldPoint fieldPoint = calculationPoint.MainPoint;
                    if (!fieldPoint.IsMainPoint) {
                        fieldPoint = fieldPoint.MainPoint;
                    }
                    surveyFieldPoint = fieldPoint;
                } else {
                    selectedPoint = new Point2D(((SurveyCalculationPoint)calculationPoint).E, ((SurveyCalculationPoint)calculationPoint).N);
                    if (calculationPoint.MainPoint != null) {
                        pointIdentifier = calculationPoint.MainPoint.Identifier;
                    }
                }
            }else {
                // Any other feature supplies the picked location, or its own point geometry when
                // no location was picked; the identifier comes from the TB_POINTNUMBER attribute,
                // else from GetStringForUser. selectedPoint stays null for a non-point geometry
                // with no picked location.
                selectedFeature = feature;
                selectedPoint = point;
                if (!selectedPoint.HasValue) {
                    Graphic.Point graphicGeometry = selectedFeature.Geometry as Graphic.Point;
                    if (graphicGeometry != null) {
                        selectedPoint = graphicGeometry.ToPoint2D();
                    }
                }
                if (selectedFeature.Attributes.Contains(POINTNUMBERCOLUMNNAME)) {
                    pointIdentifier = selectedFeature.Attributes[POINTNUMBERCOLUMNNAME].ValueString;
                }
                if (string.IsNullOrEmpty(pointIdentifier)) {
                    pointIdentifier = selectedFeature.GetStringForUser();
                }
            }
            return true;
        }

        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Raised through OnPropertyChanged, which does nothing when no handler is attached.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string strPropertyName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(strPropertyName));
            }
        }
        #endregion
    }
}
