using System;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Internal;
using Autodesk.Map.IM.ExceptionDialog;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.GwsInterface;
using Autodesk.Map.IM.Logging;
using JetBrains.Annotations;
using ManagedInternal.ErrorStackWrapper;
using OSGeo.MapGuide;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// Manages AutoCAD progress bar display and retrieves selection based topobase feature count
    /// </summary>
    /// <remarks>
    /// This helper classe is intended as a container for unsinked selection.
    /// If, for a contained selection, the sum of each matching layer features equals the sum of contained topobase features count,
    /// we will have 100 percent progress at bulk event process end (using convenience display methods in this class)
    /// </remarks>
    internal class BulkOperationProgressInfo : IDisposable
    {
        #region Constant, Enum, Delegate

        /// <summary>
        /// Every sentinel is negative, so callers test "0 &lt; count" to tell a usable total from a
        /// failure.
        /// </summary>
        private const int SELECTION_SET_ERROR = -1; // Exception prevents determination of selection set type
        private const int SELECTION_SET_UNKNOWN = -2; // Manual retrieved selection set
        private const int SELECTION_SET_EMPTY = -3; // User selection

        #endregion

        #region Property

        public Document AcadDocument { get; private set; }

        public int SelectedTopobaseFeatures
        {
            get { return totalTopobaseFeatureCount; }
        }

        public int TopobaseFeaturesProcessed
        {
            get { return currentTopobaseFeatureIndex; }
        }

        public bool GwsReportCreated
        {
            get { return null != activeGwsReport; }
        }

        public bool AbortRequested
        {
            get { return GwsReportCreated && activeGwsReport.AbortRequested(); }
        }

        #endregion

        #region Member Fields

        private bool disposed;
        private bool reactorsAttached;

        private int totalTopobaseFeatureCount;
        private int currentTopobaseFeatureIndex;

        private bool selectionRetrieved;

        private GwsReport activeGwsReport;

        #endregion

        #region Construction/Destruction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acadDocument">Active AutoCAD document <paramref name="acadDocument"/></param>
        public BulkOperationProgressInfo([NotNull] Document acadDocument)
        {
            if (null == acadDocument)
            {
                throw new ArgumentNullException("acadDocument");
            }

            AcadDocument = acadDocument;
            // A positive count becomes the progress total. Error, unknown or zero counts leave the
            // total at 0, so CreateGwsReport never opens a report for this operation.
            int selectedFeaturesCount = GetSelectedTbFeaturesCount();

            if (0 < selectedFeaturesCount)
            {
                // Supply a valid value for later progress calculation

                totalTopobaseFeatureCount = selectedFeaturesCount;
                return;
            }

            // Only an empty implied selection starts monitoring. The count is then taken from the
            // first selection the command prompts for.
            if (SELECTION_SET_EMPTY == selectedFeaturesCount)
            {
                // The event is invoked on unselected objects.
                // Hook into the prompted-for-selection event to gain further information

                StartSelectionMonitoring();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer passes false and does nothing. While subscribed, the Editor event holds a
        /// reference to this object, so callers must call Dispose to detach the handler and close
        /// the report.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || disposed)
            {
                return;
            }

            StopSelectionMonitoring();
            CloseGwsReport();

            disposed = true;
        }

        ~BulkOperationProgressInfo()
        {
            Dispose(false);
        }

        #endregion

        #region Selection Event

        /// <summary>
        /// Attachs to AutoCAD events to retrieve information about the selection which caused the current bulk event
        /// </summary>
        /// <remarks>
        /// Reason: Most bulk events are raised when no interactive user selection exists. 
        /// This is the situation if <see cref="SmartStackedSelection"/> is set to an option which preselects objects before before cmd execution.
        /// Caused commands are most grip based commands, mirror, array and few others (<see cref="Autodesk.Map.IM.Utilities.AcadCommandDefinition"/>).
        /// AutoCAD provides before/after event notification for every command execution to detect bulk operations,
        /// but no notification of the event source (user selection started this command or selection was implied by previous/ preceding commands)
        /// For these commands we try to detect the source ourself using AutoCADs selection events.
        /// </remarks>
        private void StartSelectionMonitoring()
        {
            // The guard keeps the handler subscribed at most once, so one "-=" in
            // StopSelectionMonitoring fully detaches it.
            if (reactorsAttached)
            {
                return;
            }

            AcadDocument.Editor.PromptedForSelection += HandlePromptedForSelection;
            reactorsAttached = true;
        }

        private void StopSelectionMonitoring()
        {
            if (!reactorsAttached)
            {
                return;
            }

            AcadDocument.Editor.PromptedForSelection -= HandlePromptedForSelection;
            reactorsAttached = false;
        }

        private void HandlePromptedForSelection(object sender, PromptSelectionResultEventArgs e)
        {
            // Only the first successful prompt is counted; later prompts in the same command are
            // ignored. A non-positive count leaves the total unchanged.
            if (PromptStatus.OK == e.Result.Status)
            {
                if (selectionRetrieved)
                {
                    return;
                }

                selectionRetrieved = true;

                try
                {
                    int selectedFeaturesCount = GetSelectedTbFeaturesCount(e.Result.Value);

                    if (0 < selectedFeaturesCount)
                    {
                        // Supply a positive value for later progress calculation

                        totalTopobaseFeatureCount = selectedFeaturesCount;
                    }
                }
                catch
                {
                    //Selections may be huge - just do nothing
                }
            }
        }

        #endregion

        #region Selection Count

        /// <summary>
        /// Determines the amount of <c>topobase features</c> currently selected
        /// </summary>
        /// <returns>
        /// Amount of matching selected features or
        /// -3 if no selection is foundd,
        /// -2 if selection isn't retrieved by a manual call to the underlaying COM interfaces, 
        /// -1 if an unexpected error occurs
        /// </returns>
        private int GetSelectedTbFeaturesCount()
        {
            // SelectImplied reads the selection that existed before the command started.
            try
            {
                PromptSelectionResult selectionResult = AcadDocument.Editor.SelectImplied();

                // The Error status is what the constructor relies on to start selection
                // monitoring.
                if (PromptStatus.Error == selectionResult.Status)
                {
                    // No active selection (used by SMARTSTACKEDSELECTION to detect a bulk operation)
                    return SELECTION_SET_EMPTY;
                }

                if (PromptStatus.OK != selectionResult.Status)
                {
                    // Invalid method call or Abord selection
                    return SELECTION_SET_UNKNOWN;
                }

                // Delegate evaluation to caller with concrete selection

                SelectionSet selectionSet = selectionResult.Value;
                return GetSelectedTbFeaturesCount(selectionSet);
            }
            catch (System.Exception)
            {
                //Suppress exception
            }

            return SELECTION_SET_ERROR;
        }

        /// <summary>
        /// Determines the amount of <c>topobase features</c> currently selected
        /// </summary>
        /// <param name="selectionSet">Supplied AutoCAD selection if pre-selection exists or implied selection from user selection</param>
        /// <returns>Amount of matching selected features or -2 if no map selection is found</returns>
        private int GetSelectedTbFeaturesCount([NotNull] SelectionSet selectionSet)
        {
            // A selection that isn't a map selection reports unknown instead of zero.
            var mapSelection = Autodesk.Gis.Map.Platform.Interop.AcMapFeatureEntityService.GetSelection(selectionSet) as AcMapSelection;

            if (null == mapSelection)
            {
                return SELECTION_SET_UNKNOWN;
            }

            int totalFeaturesCount = 0;

            // A layer counts only if it is an AcMapLayer on a topobase feature source whose
            // document is registered with the listener and whose class matches a feature class.
            // Other layers add nothing, so the result is 0 when none qualify. Only class-matching
            // failures are caught here; other exceptions reach the caller.
            foreach (MgLayerBase layer in mapSelection.GetLayers())
            {
                var acMapLayer = layer as AcMapLayer;

                if (null == acMapLayer)
                {
                    continue;
                }

                var featureSourceId = new MgResourceIdentifier(acMapLayer.FeatureSourceId);

                if (!featureSourceId.IsTopobaseFeatureSource())
                {
                    continue;
                }

                FeatureServiceListener flw = FeatureServiceListenerFactory.Instance;

                Forms.Document doc;

                if (!featureSourceId.TryGetTopobaseDocument(flw.registeredDocuments, out doc))
                {
                    continue;
                }

                Data.FeatureClass featureClass;

                try
                {
                    if (!acMapLayer.GetClassDefinition().TryGetMatchingFeatureClass(doc.Connection, out featureClass))
                    {
                        continue;
                    }
                }
                catch (System.Exception ex)
                {
                    //accept unexpected situation and suppress exception
                    ErrorStack.Push(ex.Message);
                    continue;
                }


                // Features are counted per layer and its feature class name.
                int numberOfFeaturesSelected = mapSelection.GetSelectedFeaturesCount(layer, layer.FeatureClassName);
                totalFeaturesCount += numberOfFeaturesSelected;
            }

            return totalFeaturesCount;
        }

        #endregion

        #region Progress Report

        private void CloseGwsReport()
        {
            if (null == activeGwsReport)
            {
                return;
            }

            activeGwsReport.Dispose();
            activeGwsReport = null;
        }

        /// <summary>
        /// Opens the progress report at most once while one is active. It also opens none when the
        /// processed count has already reached the total, including a total of 0 from an unknown
        /// selection.
        /// </summary>
        public void CreateGwsReport([NotNull] string message)
        {
            if (null == message)
            {
                throw new ArgumentNullException("message");
            }

            // Null is already rejected, so only the empty string fails here.
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentException("Parameter must not be an empty string", "message");
            }

            if (null != activeGwsReport)
            {
                return;
            }

            if (currentTopobaseFeatureIndex >= totalTopobaseFeatureCount)
            {
                return;
            }

            activeGwsReport = new GwsReport(ProgressBarType.CursorInformation, true);
            activeGwsReport.StatusMessage(message);
            activeGwsReport.MaxValue = totalTopobaseFeatureCount;
            // The bar starts at the features already counted, not at zero.
            activeGwsReport.StartValue = currentTopobaseFeatureIndex;
        }

        public void UpdateSingleFeatureProgress()
        {
            UpdateFeatureProgress(1);
        }

        /// <summary>
        /// featureCount must be positive. Features are counted only while a report is open and the
        /// total is positive, so calls made before CreateGwsReport don't advance the index.
        /// </summary>
        public void UpdateFeatureProgress(int featureCount)
        {
            if (0 >= featureCount)
            {
                throw new ArgumentOutOfRangeException("featureCount", featureCount,
                    "Parmater is expected to be greater than 0");
            }

            if (null == activeGwsReport)
            {
                return;
            }

            if (0 >= totalTopobaseFeatureCount)
            {
                return;
            }

            currentTopobaseFeatureIndex += featureCount;
            // Truncates toward zero: 3 of 8 gives 37. The index can pass the total, e.g. 12 of 8
            // gives 150, which is clamped below.
            int progress = (int)(100.0 * ((double)currentTopobaseFeatureIndex / (double)totalTopobaseFeatureCount));

            // never show more than 100%
            if (progress > 100)
            {
                progress = 100;
            }

            activeGwsReport.UpdateProgressPercentage(progress);

            // Message pumping lets the report register an escape key press, which AbortRequested
            // then reads.
            try
            {
                // CalloutSum functionality prevents cancelation by escape key and needs DoEvents()
                System.Windows.Forms.Application.DoEvents();
            }
            catch (System.Exception)
            {
                // prevent problems when application was terminated
            }
        }

        #endregion
    }
}
