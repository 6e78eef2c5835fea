using System;
using System.Windows;
using System.ComponentModel;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;

namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Dialogs
{
    using Exception = System.Exception;
    /// <summary>
    /// Implements the processing for distribute coordinate elements dialog window.
    /// </summary>
    internal partial class DistributeCoordinate
    {
        #region ----- Member Fields -----

        /// <summary>
        /// Data exception. (<see cref="Exception"/>)
        /// </summary>
 	    private System.Exception dataException;

        /// <summary>
        /// Point distribution data. (<see cref="SurveyPointDistributionInfo"/>)
        /// </summary>
        private API.Logic.SurveyPointDistributionInfo distrInfo;

        /// <summary>
        /// Indicates if an error has occured. (<see cref="Boolean"/>)
        /// </summary>
        private bool hasError;

        /// <summary>
        /// Survey distribution objects. (<see cref="SurveyDistributions"/>)
        /// </summary>
        private SurveyDistributions distributions;

        #endregion

        #region ----- Constructor / Initialization -----

        /// <summary>
        /// Initializes a new instance of the DistributeCoordinate class.
        /// </summary>
        public DistributeCoordinate()
        {
            // InitializeComponent must run before anything touches distributeBtn, allCheckBox or
            // the hosted grid, because the Distributions setter and LoadData use those fields.
            InitializeComponent();

            // set the application icon
            Icon = SurveyApplication.SurveyIcon;

            // load the dialogs position
            new FormLocator(SurveyApplication.DataObject.Document.Connection, this, "", true);

            // hook up events
            Loaded += OnLoaded;
        }

        #endregion

        #region ----- Member Properties -----

        /// <summary>
        /// Gets the SurveyApplication Singleton instance.
        /// </summary>
        private SurveyApplication SurveyApplication
        {
            get
            {
                // Every access goes through the weak singleton rather than a cached field, so the
                // dialog never holds the application instance alive on its own.
                return WeakSingleton<SurveyApplication>.Instance;
            }
        }

        /// <summary>
        /// Gets or sets the DistrInfo.
        /// </summary>
        public API.Logic.SurveyPointDistributionInfo DistrInfo
        {
            get
            {
                return distrInfo;
            }

            set
            {
                distrInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the HasError.
        /// </summary>
        public bool HasError
        {
            get
            {
                return hasError;
            }

            // Only code in this assembly may raise the error flag; callers outside read it after
            // the dialog closes to tell a failed run from a cancelled one.
            internal set
            {
                hasError = value;
            }
        }

        /// <summary>
        /// Gets the stored data exception.
        /// </summary>
        internal System.Exception DataException
        {
            get
            {
                return dataException;
            }
        }

        /// <summary>
        /// Gets or sets the stored distributions collection.
        /// </summary>
        internal SurveyDistributions Distributions
        {
            get
            {
                return distributions;
            }

            // Order matters here: the old collection's handlers are removed while the field still
            // points at it, before the new value replaces it. Reversing these steps would leave
            // the old items firing OnDistributionChanged into this dialog.
            set
            {
                // do not allow to add the same event handler twice
                if (distributions != null)
                    HookOfDistributionsChangedEvent();

                distributions = value;

                // Distribute is possible only while a collection is present; a null value also
                // disables the button. The All box is cleared because the new items carry their
                // own flags.
                distributeBtn.IsEnabled = (value != null);
                allCheckBox.IsChecked = false;

                if (distributions != null)
                {
                    // A fresh PointNumbers wrapper is bound so the point-number display is rebuilt
                    // from the new collection. A null value leaves the previous DataContext in
                    // place.
                    DataContext = new Utils.PointNumbers(distributions);
                    HookUpDistributionsChangedEvent();
                }
            }
        }

        #endregion

        #region ----- Member Events -----

        /// <summary>
        /// Called when [distribution changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnDistributionChanged(object sender,
            PropertyChangedEventArgs e)
        {
            // Any property change on any item rebuilds the whole PointNumbers wrapper. Setting
            // Distribute on many items in a row therefore rebuilds it once per item.
            DataContext = new PointNumbers(distributions);
        }

        #endregion

        #region ----- Member Functions -----

        /// <summary>
        /// Loads all data asynchronously for the dialog window.
        /// </summary>
        public void LoadData()
        {
            try
            {
                // create the background job and open
                // or create a background thread
                BackgroundJob<SurveyDistributions> job =
                    new BackgroundJob<SurveyDistributions>(
                        LoadData_WorkerThread);

                // create a status form with the background job
                StatusForm<SurveyDistributions> progressForm =
                    StatusForm<SurveyDistributions>.
                    CreateContinuousForm(job);

                // set some properties
                progressForm.CancelButtonEnabled = true;
                // Cancelling the load aborts the worker thread outright. The worker catches
                // ThreadAbortException and stores null, so Distributions can come back null after
                // a cancel.
                progressForm.AbortThreadOnCancel = true;

                // set the status form parameters and status
                progressForm.Parameters = new SurveyDistributions[1];
                progressForm.Status = Properties.Resources.WaitForLoadingData;
                // ShowDialog blocks until the worker finishes or is cancelled; the result is read
                // from Parameters[0] only after this returns.
                progressForm.ShowDialog();

                // set the distributions after work was done
                // set the distribution data in control
                Distributions = progressForm.Parameters[0];
                // The grid is bound to the same collection the check box and distribution logic
                // use, so edits in the grid change the objects that get distributed.
                distributeCoordinateCtrl.DataSource = Distributions;

                // An empty result (Count == 0) locks the whole dialog except Cancel and Help. A
                // null result, such as after an aborted load, is already handled by the
                // Distributions setter.
                if (Distributions != null && Distributions.Count == 0)
                {
                    distributeBtn.IsEnabled = false;
                    distributeCoordinateCtrl.Enabled = false;
                    allCheckBox.IsEnabled = false;
                }
            }
            catch (StatusFormException ex)
            {
                HasError = true;

                // Only a SurveyDataException wrapped by the status form is reported to the user;
                // any other failure, including a missing inner exception, is rethrown. The
                // OnLoaded handler then shows it in the generic exception dialog.
                if (ex.InnerException == null ||
                    !(ex.InnerException is SurveyDataException))
                {
                    // rethrow the exception, this is unexpected
                    throw;
                }

                // expected exception, probably cancelled by the user
                string message = Properties.Resources.ErrorLoadingDataForGrid;
                ExceptionHandlingManager.ShowDataDialog(ex, message);
            }
        }

        /// <summary>
        /// Hooks up the distributions changed event.
        /// </summary>
        private void HookUpDistributionsChangedEvent()
        {
            // Each item is subscribed one by one. A second call without an unhook in between
            // attaches the handler twice, so calls must stay paired with
            // HookOfDistributionsChangedEvent.
            foreach (SurveyDistribution d in distributions)
            {
                d.PropertyChanged += OnDistributionChanged;
            }
        }

        /// <summary>
        /// Hooks of the distributions changed event.
        /// </summary>
        private void HookOfDistributionsChangedEvent()
        {
            foreach (SurveyDistribution d in distributions)
            {
                d.PropertyChanged -= OnDistributionChanged;
            }
        }

        /// <summary>
        /// Toggles the distribute flag for all elements.
        /// </summary>
        public void CheckUnCheckAll()
        {
            // Nothing to toggle before loading finishes or after a cancelled load.
            if (Distributions == null) return;

            int count = Distributions.Count;
            // The cast assumes the box is never in the indeterminate state. It is a plain
            // two-state CheckBox, so IsChecked is true or false.
            bool allStatus = (bool)allCheckBox.IsChecked;

            for (int i = 0; i < count; ++i)
            {
                SurveyDistribution d = Distributions[i];
                // Each assignment raises PropertyChanged on the item, which rebuilds the
                // PointNumbers binding through OnDistributionChanged.
                d.Distribute = allStatus;
            }

            // refresh the control
            distributeCoordinateCtrl.Refresh();
        }

        /// <summary>
        /// Handles the data exception.
        /// </summary>
        /// <param name="dataException">The exception.</param>
        private void HandleDataException(System.Exception dataException)
        {
            // The exception is kept rather than shown so the caller can read DataException and
            // HasError after the dialog closes.
            this.dataException = dataException;
            HasError = true;
        }

        /// <summary>
        /// Distributes the points.
        /// </summary>
        /// <returns>True if successful or false otherwise.</returns>
        private bool DistributePoints()
        {
            // End any pending cell edit to commit changes
            if (distributeCoordinateCtrl.dataGridDistributeCoordinate.IsCurrentCellInEditMode)
                distributeCoordinateCtrl.dataGridDistributeCoordinate.EndEdit();

            // A pending grid edit is committed first so that a check box the user just clicked is
            // included in the distribution.
            SurveyApplication surveyApplication =
                WeakSingleton<SurveyApplication>.Instance;
            API.Logic.SurveyPointDistributionLogic surveyPointDistributionLogic;
            SurveyDistributionUnits surveyDistributionUnits;

            try
            {
                surveyPointDistributionLogic = new API.Logic.SurveyPointDistributionLogic(surveyApplication.Document);
                // This call runs on the UI thread before any progress form is shown. A
                // SurveyDataException here ends the run quietly, with the error kept for the
                // caller.
                surveyDistributionUnits = surveyPointDistributionLogic.DistributeUnits(Distributions);
            }
            catch (SurveyDataException ex)
            {
                HandleDataException(ex);
                return false;
            }

            // The job dialog appears only when some affected feature class needs a job. It edits
            // the units in place, since they are the same objects passed on to the worker below.
            if (surveyDistributionUnits.IsFeatureClassesWithJobs)
            {
                DistributionJobSelection distributionJobSelection = new DistributionJobSelection(ref surveyDistributionUnits);
                distributionJobSelection.Owner = this;
                bool? jobEditorDialogResult = distributionJobSelection.ShowDialog();
                // Closing the job dialog without OK stops the run with no distribution and no
                // error flag set.
                if ((bool)!jobEditorDialogResult)
                {
                    return false;
                }
            }

            // Handlers are removed before the worker runs so that item changes made during
            // distribution do not rebuild the UI binding from the worker thread.
            try
            {
                // Unhook the event to prevent recursive events on the OnDistributionChanged method.
                HookOfDistributionsChangedEvent();

                // create the background job and open
                BackgroundJob<object> job = new BackgroundJob<object>(DistributeWorkerThread);

                // create a status form with the background job
                StatusForm<object> progressForm = StatusForm<object>.CreateContinuousForm(job);

                // set the status form parameters
                progressForm.Parameters = new object[3];
                // Slot layout shared with DistributeWorkerThread: 0 holds the logic, 1 holds the
                // units, and 2 receives the result info.
                progressForm.Parameters[0] = surveyPointDistributionLogic;
                progressForm.Parameters[1] = surveyDistributionUnits;

                // set some properties
                progressForm.CancelButtonEnabled = true;
                // Unlike loading, distribution is not aborted mid-thread on cancel. Any stop must
                // come from the logic itself through the status display.
                progressForm.AbortThreadOnCancel = false;

                // display dialog
                progressForm.ShowDialog();

                // The result is null if the worker never wrote slot 2.
                DistrInfo = progressForm.Parameters[2] as
                    API.Logic.SurveyPointDistributionInfo;

                // Hook up the event after it has thrown.
                HookUpDistributionsChangedEvent();
                // Handlers are reattached only on the success path. If the status form throws, the
                // items are left without handlers.
                distributeCoordinateCtrl.Refresh();

                // Distribution was succesfuly.
                return true;
            }
            catch (StatusFormException ex)
            {
                // SurveyDataException and DistributePointsException are both expected API errors
                // and are shown to the user. Anything else is rethrown to OnDistribute.
                HasError = true;

                // We can handle the API errors.
                if (!((ex.InnerException != null) &&
                    (ex.InnerException is SurveyDataException ||
                    ex.InnerException is DistributePointsException)))
                {
                    // rethrow the exception, this is unexpected
                    throw;
                }

                // expected exception, probably cancelled by the user
                string message = Properties.Resources.ErrorDistributingPoints;
                ExceptionHandlingManager.ShowDataDialog(ex, message);

                // Distribution was not succesfuly.
                return false;
            }
        }

        /// <summary>
        /// LoadData_s the worker thread.
        /// </summary>
        /// <param name="progressForm">The progress form object.</param>
        /// <param name="parameters">The array with parameters.</param>
        private void LoadData_WorkerThread(IStatusDisplay progressForm,
            params SurveyDistributions[] parameters)
        {
            SurveyApplication surveyApplication =
                WeakSingleton<SurveyApplication>.Instance;

            try
            {
                // Result goes into the first parameter slot, because the worker's return value is
                // not used; LoadData reads Parameters[0].
                parameters[0] = new SurveyDistributions(
                    surveyApplication.DataObject.TBConnection,
                    surveyApplication.DataObject.Cache.SurveyCalculationProject,
                    surveyApplication.DataObject.Cache.SurveyProject);
            }
            catch (System.Threading.ThreadAbortException)
            {
                // A thread abort from the cancel button leaves null as the result. The runtime
                // still rethrows the abort after this catch.
                parameters[0] = null;
            }
        }

        /// <summary>
        /// Distributes the worker thread.
        /// </summary>
        /// <param name="progressForm">The progress form object.</param>
        /// <param name="parameters">The array with parameters.</param>
        private void DistributeWorkerThread(IStatusDisplay progressForm,
            params Object[] parameters)
        {
            // get reference to the distribution logic
            API.Logic.SurveyPointDistributionLogic surveyPointDistributionLogic
                = parameters[0] as API.Logic.SurveyPointDistributionLogic;

            // get reference to the survey distribution units
            API.BusinessLayer.SurveyDistributionUnits surveyDistributionUnits =
                parameters[1] as API.BusinessLayer.SurveyDistributionUnits;

            // now point renumber
            progressForm.Status = Properties.Resources.WaitWhileDistributingCoordinatesElements;

            // The status form is passed into the logic so it can report progress through
            // IStatusDisplay.
            API.Logic.SurveyPointDistributionInfo info =
                surveyPointDistributionLogic.Distribute(
                surveyDistributionUnits, progressForm);

            // Written back into the shared array that DistributePoints reads after ShowDialog
            // returns.
            parameters[2] = info;
        }

        #region ----- Report / Ok / Help Events -----

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Data is loaded only after the window is shown, so the modal progress form has a
                // visible owner.
                LoadData();
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [distribute].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnDistribute(object sender, RoutedEventArgs args)
        {
            try
            {
                // The dialog closes whether distribution succeeded or not. DialogResult tells the
                // caller which; errors are reported through HasError and DataException.
                DialogResult = DistributePoints();
                Close();
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [cancel].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnCancel(object sender, RoutedEventArgs args)
        {
            try
            {
                DialogResult = false;
                Close();
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        /// <summary>
        /// Called when [help clicked].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnHelpClicked(object sender, RoutedEventArgs args)
        {
            try
            {
                WeakSingleton<SurveyApplication>.Instance.Document.Application.ShowHelp(Properties.Resources.Help_SurveyDistributeCofigure);
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        #endregion

        #region ----- Check / Uncheck Events -----

        /// <summary>
        /// Called when [checked changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/>
        /// instance containing the event data.</param>
        private void OnCheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckUnCheckAll();
            }
            catch (Exception ex)
            {
                // show the exception dialog
                ExceptionHandlingManager.ShowExceptionDialog(ex);
            }
        }

        #endregion

        #endregion
    }
}
