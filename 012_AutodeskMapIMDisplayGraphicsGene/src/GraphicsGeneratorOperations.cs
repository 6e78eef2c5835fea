namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;

    using Autodesk.Gis.Map.Platform;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Display.DisplayModelManagement;
    using Autodesk.Map.IM.Display.GraphicsGeneration.Properties;
    using Autodesk.Map.IM.Display.Settings;
    using Autodesk.Map.IM.GwsInterface;
    using Autodesk.Map.IM.Graphic;

    using OSGeo.MapGuide;

    /// <summary>
    /// Contains methods for some operations on a <see cref="GraphicsGenerator"/> object.
    /// </summary>
    internal class GraphicsGeneratorOperations
    {
        /// <summary>
        /// Stores the <see cref="GraphicsGenerator"/> on which this object performs the operations.
        /// </summary>
        private readonly GraphicsGenerator graphicsGenerator;

        /// <summary>
        /// Initializes a new instance of the <see cref="GraphicsGeneratorOperations"/> class.
        /// </summary>
        /// <param name="graphicsGenerator">A <see cref="GraphicsGenerator"/>.</param>
        public GraphicsGeneratorOperations(GraphicsGenerator graphicsGenerator) 
        {
            this.graphicsGenerator = graphicsGenerator;
        }

        /// <summary>
        /// Gets the <see cref="GraphicsGenerator.DisplayModel"/> property.
        /// </summary>
        public IDisplayModel DisplayModel 
        {
            get { return graphicsGenerator.DisplayModel; }
        }

        /// <summary>
        /// Regenerates one feature class.
        /// </summary>
        /// <param name="featureClass">The feature class to regenerate.</param>
        /// <param name="fids">The fids to regenerate.</param>
        /// <param name="regenDrawing">Determines if the Drawing is to be regenerated after the 
        ///  feature regeneration or not.</param>
        /// <param name="report">An optional report object.</param>
        public void RegenerateFeatures(FeatureClass featureClass, ICollection<long> fids, bool regenDrawing, IGwsReport report) 
        {
            // Wraps the single class in a one-entry map so both overloads share one loop, progress
            // logic and timing.
            IDictionary<FeatureClass, ICollection<long>> features = new Dictionary<FeatureClass, ICollection<long>>();
            features.Add(featureClass, fids);

            RegenerateFeatures(features, regenDrawing, report);
        }

        /// <summary>
        /// Regenerates one or more features.
        /// </summary>
        /// <param name="features">The features to regenerate.</param>
        /// <param name="regenDrawing">Determines if the Drawing is to be regenerated after the 
        ///  feature regeneration or not.</param>
        /// <param name="report">An optional report object.</param>
        public void RegenerateFeatures(IDictionary<FeatureClass, ICollection<long>> features, bool regenDrawing, IGwsReport report)
        {
            // An empty map does nothing at all, not even a total timing entry or a drawing regen.
            if (features.Count > 0)
            {
                // Get the settings
                ISettings settings = graphicsGenerator.Settings;
                IDocumentManager documentManager = graphicsGenerator.DocumentManager;
                
                // Stop watch for for timing
                ReportStopWatch stopWatchTiming = new ReportStopWatch(settings, documentManager);

                // Go through all documents and regenerate the features
                using (DocumentActivationBackup backup = new DocumentActivationBackup())
                {
                    // Every drawing bound to the display model gets the same features; the backup
                    // restores the originally active drawing when the using block ends.
                    foreach (ITargetDocument doc in GetDocuments())
                    {
                        // Drawings that cannot be activated are skipped silently, so neither their
                        // features nor their drawing are regenerated.
                        if (doc.Activate())
                        {
                            var acadDocument = doc.AutoCadDocument;
                            // Writing graphics from outside a command needs a document lock; it is
                            // released before the optional Regen below.
                            using (var documentLock = acadDocument.LockDocument(
                                Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
                            {
                                // May reuse an interface cached in the drawing's user data, or
                                // create a new one that the finally block disposes.
                                var gwsInterfaceGetter = new GwsInterfaceGetter(acadDocument);

                                // Get the GWS interface
                                Autodesk.Map.IM.GwsInterface.GwsInterface gwsInterface = gwsInterfaceGetter.GwsInterface;

                                // Get the debug / timing setting.
                                bool debug = gwsInterface.Verbose;
                                // Verbose output follows the timing setting only for this run; the
                                // old value is put back in the finally block.
                                gwsInterface.Verbose = graphicsGenerator.Settings.Timing;

                                // Created before the try so the finally block can always dispose
                                // it, even when a regeneration throws.
                                ShowDeleted showDeleted = new ShowDeleted(graphicsGenerator);
                                try
                                {
                                    // Counts feature classes, not fids, so progress moves in equal
                                    // steps per class regardless of how many fids each holds.
                                    int processed = 0;
                                    foreach (KeyValuePair<FeatureClass, ICollection<long>> pair in features)
                                    {
                                        // Stop watch for for timing
                                        ReportStopWatch stopWatch = new ReportStopWatch(settings, documentManager);

                                        // Without a report there is no abort check and no
                                        // progress; every class is regenerated.
                                        if (report != null)
                                        {
                                            // Process the next feature class.
                                            if (report.AbortRequested())
                                            {
                                                // An abort stops the remaining classes in this
                                                // drawing only; later drawings are still processed,
                                                // and each rechecks AbortRequested.
                                                break;
                                            }
                                            report.StatusMessage(
                                                string.Format(Resources.RegenerateFeatures, pair.Key.Name, pair.Value.Count));

                                            // Set the percent done on the reporter.
                                            int start = (int)(((double)processed++ / (double)features.Count) * 100.0);
                                            // Each class owns a slice of the bar; with 4 classes
                                            // the second gets start 25 and max 50. The integer
                                            // casts truncate, so 3 classes give 0-33, 33-66,
                                            // 66-100.
                                            int done = (int)(((double)processed / (double)features.Count) * 100.0);

                                            // Set the value, and the max. These can never go over 100
                                            report.StartValue = start;
                                            // The last class always ends at exactly 100 because
                                            // processed then equals the count.
                                            report.MaxValue = done;

                                            // Update the progress now.
                                            report.UpdateProgressPercentage(start);
                                        }

                                        // Deleted-feature visibility is switched to match each
                                        // class's own connection before its graphics are rebuilt.
                                        showDeleted.SetForConnection(pair.Key.Connection);
                                        
                                        // Regenerate
                                        gwsInterface.RegenerateFeatures(
                                            new GwsDataStoreConnection(pair.Key.Connection), pair.Key, pair.Value, report);

                                        // Logs per-class time; the outer watch below logs the
                                        // total across all drawings.
                                        stopWatch.Stop(
                                            string.Format(Resources.RegenerateFeaturesIn, pair.Value.Count, pair.Key.Name));
                                    }
                                }
                                finally
                                {
                                    // Restores the deleted-feature setting, the verbose flag and
                                    // the interface even when regeneration throws or is aborted.
                                    showDeleted.Dispose();

                                    // Set the debug flag back to what it was.
                                    gwsInterface.Verbose = debug;
                                    gwsInterfaceGetter.Dispose();
                                }
                            }

                            if (regenDrawing)
                            {
                                // Runs after the lock is released, once per drawing, and only for
                                // drawings that were activated.
                                doc.AutoCadDocument.Editor.Regen();
                            }
                        }
                    }
                }

                // Logs one total even when every drawing failed to activate or an abort cut the
                // loop short.
                stopWatchTiming.Stop(Resources.TimingRegenerateFeaturesTotal);
            }
        }

        /// <summary>
        /// Regenerates the display model.
        /// </summary>
        public void RegenerateModel()
        {
            // Go through all documents and regenerate the model
            using (DocumentActivationBackup backup = new DocumentActivationBackup())
            {
                foreach (ITargetDocument doc in GetDocuments())
                {
                    if (doc.Activate())
                    {
                        // Uses the shared helper, so a native regen failure is reported on the
                        // command line and not thrown.
                        RegenerateModelForDocument(doc.AutoCadDocument);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the job on a connection and refreshes the drawing.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public void SetJob(TBConnection connection)
        {
            this.SetJobAndRefresh(connection);
        }

        /// <summary>
        /// Highlights one feature class graphics.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <param name="fids">The fids.</param>
        public void HighlightFeatures(FeatureClass featureClass, ICollection<long> fids)
        {
            // Highlights without a report and without computing bounds.
            this.HighlightFeatures(
                featureClass.Connection, featureClass.Name, fids, true, report: null, calculateBoundingCube: false);
        }
        
        /// <summary>
        /// Highlights on or more feature class graphics.
        /// </summary>
        /// <param name="connection">The connection that contains the feature classes.</param>
        /// <param name="fids">The fids.</param>
        public void HighlightFeatures(TBConnection connection, ICollection<long> fids)
        {
            // A null class name passes every fid on the connection to the GWS layer without
            // restricting them to one class.
            this.HighlightFeatures(connection, null, fids, true, report: null, calculateBoundingCube: false);            
        }

        /// <summary>
        /// Highlights one feature class graphics.
        /// </summary>
        /// <param name="connection">The connection that contains the feature classes.</param>
        /// <param name="featureClassName">The name of the feature class.</param>
        /// <param name="fids">The fids.</param>
        /// <param name="report">An optional report object.</param>
        public void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, IGwsReport report)
        {
            this.HighlightFeatures(connection, featureClassName, fids, true, report, false);            
        }

        /// <summary>
        /// Highlights one feature class graphics.
        /// </summary>
        /// <param name="connection">The connection that contains the feature classes.</param>
        /// <param name="featureClassName">The name of the feature class.</param>
        /// <param name="fids">The fids.</param>
        public void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids)
        {
            this.HighlightFeatures(connection, featureClassName, fids, true, null, false);
        }

        /// <summary>
        /// Highlights one feature class graphics.
        /// <returns>The bounding box for the features.</returns>
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <param name="fids">The fids.</param>
        /// <param name="bounds">The returned bounding box.</param>
        public void HighlightFeatures(FeatureClass featureClass, ICollection<long> fids, out BoundingCube bounds)
        {
            // Bounds come back null when no drawing could be activated or no drawing returned any
            // extents.
            bounds = this.HighlightFeatures(
                featureClass.Connection, featureClass.Name, fids, true, report: null, calculateBoundingCube: true);
        }

        /// <summary>
        /// Highlights on or more feature class graphics.
        /// </summary>
        /// <returns>The bounding box for the features.</returns>
        /// <param name="connection">The connection that contains the feature classes.</param>
        /// <param name="fids">The fids.</param>
        /// <param name="bounds">The returned bounding box.</param>
        public void HighlightFeatures(TBConnection connection, ICollection<long> fids, out BoundingCube bounds)
        {
            bounds = this.HighlightFeatures(
                connection, featureClassName: null, fids: fids, highlight: true, report: null, calculateBoundingCube: true);
        }

        /// <summary>
        /// Highlights one feature class graphics.
        /// </summary>
        /// <returns>The bounding box for the features.</returns>
        /// <param name="connection">The connection that contains the feature classes.</param>
        /// <param name="featureClassName">The name of the feature class.</param>
        /// <param name="fids">The fids.</param>
        /// <param name="report">An optional report object.</param>
        /// <param name="bounds">The returned bounding box.</param>
        public void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, IGwsReport report, out BoundingCube bounds)
        {
            bounds = this.HighlightFeatures(
                connection, featureClassName, fids, true, report, true);            
        }

        /// <summary>
        /// Highlights one feature class graphics.
        /// </summary>
        /// <returns>The bounding box for the features.</returns>
        /// <param name="connection">The connection that contains the feature classes.</param>
        /// <param name="featureClassName">The name of the feature class.</param>
        /// <param name="fids">The fids.</param>
        /// <param name="bounds">The returned bounding box.</param>
        public void HighlightFeatures(TBConnection connection, string featureClassName, ICollection<long> fids, out BoundingCube bounds)
        {
            bounds = this.HighlightFeatures(
                connection, featureClassName, fids, true, report: null, calculateBoundingCube: true);
        }

        /// <summary>
        /// Highlights features.
        /// </summary>
        /// <param name="features">The features that contains fids, feature class, and connection.</param>
        /// <param name="report">An optional report object.</param>
        public void HighlightFeatures(ICollection<GraphicsGenerationFeatures> features, IGwsReport report)
        {
            this.HighlightFeatures(
                features, highlight: true, report: report, calculateBoundingCube: false);
        }

        /// <summary>
        /// Highlights features.
        /// </summary>
        /// <param name="features">The features that contains fids, feature class, and connection.</param>
        /// <param name="report">An optional report object.</param>
        /// <param name="bounds">The returned bounding box.</param>
        public void HighlightFeatures(ICollection<GraphicsGenerationFeatures> features, IGwsReport report, out BoundingCube bounds)
        {
            bounds = this.HighlightFeatures(
                features, highlight: true, report: report, calculateBoundingCube: true);
        }

        /// <summary>
        /// UnHighlights one feature class graphics.
        /// </summary>
        /// <param name="featureClass">The feature class.</param>
        /// <param name="fids">The fids.</param>
        public void UnHighlightFeatures(FeatureClass featureClass, ICollection<long> fids)
        {
            this.HighlightFeatures(featureClass.Connection, featureClass.Name, fids, false, report: null, calculateBoundingCube: false);
        }

        /// <summary>
        /// UnHighlights on or more feature class graphics.
        /// </summary>
        /// <param name="connection">The connection that contains the feature classes.</param>
        /// <param name="fids">The fids.</param>
        public void UnHighlightFeatures(TBConnection connection, ICollection<long> fids)
        {
            this.HighlightFeatures(connection, null, fids, false, report: null, calculateBoundingCube: false);
        }

        /// <summary>
        /// UnHighlights all highlighted graphics.
        /// </summary>
        /// <param name="connection">The connection that contains the feature classes.</param>
        public void UnAllHighlightFeatures(TBConnection connection)
        {
            // Built once and reused for every drawing, because the connection does not change
            // between them.
            GwsDataStoreConnection gwsConnection = new GwsDataStoreConnection(connection);
            ReportStopWatch stopWatch = new ReportStopWatch(
                            this.graphicsGenerator.Settings,
                            this.graphicsGenerator.DocumentManager);

            // Clears all highlights on this connection in every bound drawing, not only the active
            // one.
            using (var backup = new DocumentActivationBackup())
            {
                foreach (ITargetDocument doc in GetDocuments())
                {
                    if (doc.Activate())
                    {
                        using (var documentLock = doc.AutoCadDocument.LockDocument(
                            Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
                        {
                            using (var gwsInterfaceGetter = new GwsInterfaceGetter(doc.AutoCadDocument))
                            {
                                // The using block disposes the interface only when it was created
                                // here and not taken from the drawing.
                                gwsInterfaceGetter.GwsInterface.UnHighlightAllTBFeatures(gwsConnection);
                            }
                        }
                    }
                }
            }

            // One timing entry for the whole loop across all drawings.
            stopWatch.Stop(Resources.TimingUnhighlightAll);
        }

        /// <summary>
        /// Refreshes the graphics.
        /// </summary>
        /// <remarks>
        /// Just calls the SetJobAndRefresh method, but with no TB connection parameter.
        /// </remarks>
        public void RefreshGraphics() 
        {
            // A null connection skips job selection and read-only marking, but still refreshes
            // every layer.
            this.SetJobAndRefresh(null);
        }

        /// <summary>
        /// Regenerates the model for a specific document.
        /// </summary>
        /// <param name="document">The document.</param>
        internal static void RegenerateModelForDocument(Autodesk.AutoCAD.ApplicationServices.Document document)
        {
            try
            {
                // Native regen failures surface as SEHException; they are caught so a failed regen
                // never stops the caller.
                document.Editor.Regen();
            }
            catch (SEHException)
            {
                // Try to write the description of what went wrong on the command line;
                // otherwise ignore it.
                try
                {
                    // WriteMessage can fail as well when the drawing is in a bad state, so that
                    // failure is ignored too.
                    document.Editor.WriteMessage("\nRegenerate model failed\n");
                }
                catch (Exception)
                {                 
                }
            }                        
        }
        
        /// <summary>
        /// Sets the job on a <see cref="TBConnection"/> and refreshes the drawing accordingly.
        /// </summary>
        /// <param name="connection">The <see cref="TBConnection"/>.</param>
        /// <remarks>
        /// If <c>connection</c> is <c>null</c> nothing happens to the job on the <see cref="TBConnection"/>
        /// but the drawing is regenerated anyway. This behavior is need to set initially 
        /// the display priorities.
        /// </remarks>
        public void SetJobAndRefresh(TBConnection connection)
        {
            ReportStopWatch stopWatch = new ReportStopWatch(
                this.graphicsGenerator.Settings,
                this.graphicsGenerator.DocumentManager);

            using (var backup = new DocumentActivationBackup())
            {
                var documents = GetDocuments();                
                foreach (ITargetDocument doc in documents)
                {
                    // Activate runs first on every drawing; the drawing is skipped when the host
                    // is busy outside the application context or document switching is off, so the
                    // job may be set only in some drawings.
                    if (doc.Activate() && !this.IsBlocked && this.IsDocumentActivationEnabled)
                    {
                        using (var documentLock = doc.AutoCadDocument.LockDocument(
                            Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
                        {
                            using (var gwsInterfaceGetter = new GwsInterfaceGetter(doc.AutoCadDocument))
                            {
                                // Without a connection, or in a workspace without jobs, there is no job
                                // to set, so only the graphics refresh below runs.
                                if (connection?.Jobs.Selected != null)
                                {
                                    GwsDataStoreConnection gwsConnection = new GwsDataStoreConnection(connection);

                                    long id = connection.Jobs.Selected.ID;

                                    gwsInterfaceGetter.GwsInterface.SetSelectedJobId(gwsConnection, id, false);
                                }

                                // Runs inside the lock and once per drawing, against whichever map
                                // is current after activation.
                                RefreshGraphicsForAllLayers(connection);
                            }
                        }
                    }
                }
            }

            if (connection != null)
            {
                // Reads the selected job again for the log text, after every drawing has been
                // handled.
                stopWatch.Stop(string.Format(Resources.TimingJobSet, connection.Jobs.Selected?.Name));
            }
            else
            {
                stopWatch.Stop(Resources.TimingGraphicsRefreshed);
            }
        }

        /// <summary>
        /// Refreshes the graphics for all layers.
        /// </summary>
        /// <param name="connection">The connection.</param>
        private void RefreshGraphicsForAllLayers(TBConnection connection)
        {
            // Always shows progress while refreshing layers.
            using (var report = new GwsReport(true))
            {
                int layersDone = 0;

                AcMapMap map = AcMapMap.GetCurrentMap();
                // With no current map nothing is refreshed, and even the final screen refresh is
                // skipped.
                if (map == null)
                {
                    return;
                }

                // The layer count sets the percentage base; with 8 layers each finished layer adds
                // 12.5, shown as 12, 25, 37 and so on.
                report.MaxValue = map.GetLayers().Count;

                using (ShowDeleted showDeleted = new ShowDeleted(this.graphicsGenerator))
                {
                    // The Begin/End pair brackets the whole loop; the finally block always closes
                    // it, even on abort or error.
                    map.BeginLoadingLayers();

                    try
                    {
                        foreach (AcMapLayer layer in map.GetLayers())
                        {
                            // Deleted-feature visibility is set per layer before the refresh that
                            // reads it.
                            showDeleted.SetForLayer(layer);

                            string featureClassName;
                            try
                            {
                                featureClassName = this.GetFeatureClassFromLayer(layer);
                            }
                            catch (MgNotImplementedException)
                            {
                                // Layers whose class definition is not implemented are skipped
                                // entirely and get no refresh or progress update.
                                continue;
                            }

                            if (!string.IsNullOrEmpty(featureClassName) && connection != null)
                            {
                                FeatureClass featureClass = connection.FeatureClasses[featureClassName];

                                // Happens with fc_WKBBLink, fc_WKBBLink2, fc_Network, fc_Network2
                                if (featureClass == null)
                                {
                                    // A class name that the connection does not list leaves the
                                    // layer unmarked but still refreshed.
                                    continue;
                                }

                                // A read-only class whose table is missing is not locked by that
                                // rule; any class that cannot be changed in the selected job is
                                // always locked.
                                if ((featureClass.ReadOnly && !featureClass.TableDoesNotExist) || 
                                    !featureClass.ModifiableInSelectedJob)
                                {
                                    layer.SetLayerReadOnly();
                                }
                            }

                            // Reads the layer's read-only state and edit flags right after marking
                            // and before ForceRefresh; the values are thrown away.
                            layer.IsLayerReadOnly();
                            _ = layer.EditMode;
                            _ = layer.Selectable;
                            // Every layer is refreshed, with or without a connection.
                            layer.ForceRefresh();

                            if (report.AbortRequested())
                            {
                                // Breaks before counting, so the aborted layer is refreshed but
                                // its progress is not reported.
                                break;
                            }

                            layersDone++;
                            // Progress is computed from layers done, not the loop index, so
                            // skipped layers leave the bar short of 100.
                            report.UpdateProgress(layer.Name, (int)(layersDone * 100.0 / report.MaxValue));
                        }
                    }
                    catch (MgException fe)
                    {
                        // Any MapGuide failure during the loop is rethrown as a drawing error, and
                        // EndLoadingLayers still runs.
                        throw new DrawingInMapFailedException(Resources.DrawingInMapFailed, fe);
                    }
                    finally
                    {
                        map.EndLoadingLayers();
                    }

                    // Skipped when the loop throws, because the exception leaves the using block
                    // first.
                    AcMapMap.ForceScreenRefresh();
                }
            }
        }
        
        /// <summary>
        /// Highlights or unhighlights one feature class graphics.
        /// </summary>
        /// <param name="connection">The connection that contains the feature classes.</param>
        /// <param name="featureClassName">The name of the feature class.</param>
        /// <param name="fids">The fids.</param>
        /// <param name="highlight">If <c>true</c> the graphics are highlighted,
        /// <c>false</c> the graphics are unhighlighted.</param>
        /// <param name="report">An optional report object.</param>
        /// <param name="calculateBoundingCube">If <c>true</c> the returned bounding
        ///     cube is calculated for the displayed fids.</param>
        /// <returns>The returned bounding cube or <c>null</c>.</returns>
        private BoundingCube HighlightFeatures(
            TBConnection connection, string featureClassName, ICollection<long> fids, bool highlight, IGwsReport report, bool calculateBoundingCube)
        {
            ICollection<GraphicsGenerationFeatures> features = new List<GraphicsGenerationFeatures>();
            // Wraps a single request in a one-item list so all highlight paths share one
            // implementation.
            features.Add(new GraphicsGenerationFeatures(connection, featureClassName,  fids));

            return this.HighlightFeatures(features, highlight, report, calculateBoundingCube);
        }
        
        /// <summary>
        /// Highlights or unhighlights a feature.
        /// </summary>
        /// <param name="features">The features that contains fids, feature class, and connection.</param>
        /// <param name="highlight">If <c>true</c> the graphics are highlighted,
        /// <c>false</c> the graphics are unhighlighted.</param>
        /// <param name="report">An optional report object.</param>
        /// <param name="calculateBoundingCube">If <c>true</c> the returned bounding
        ///     cube is calculated for the displayed fids.</param>
        /// <returns>The returned bounding cube or <c>null</c>.</returns>
        private BoundingCube HighlightFeatures(
            ICollection<GraphicsGenerationFeatures> features, bool highlight, IGwsReport report, bool calculateBoundingCube)
        {
            // Stays null unless at least one call returned bounds, so callers must handle null.
            BoundingCube bounds = null;
            
            ReportStopWatch stopWatch = new ReportStopWatch(
                this.graphicsGenerator.Settings, 
                this.graphicsGenerator.DocumentManager);

            using (var documentActivationBackup = new DocumentActivationBackup())
            {
                // Runs once per drawing, so highlight calls and timing entries repeat for each
                // bound drawing.
                foreach (ITargetDocument doc in GetDocuments())
                {
                    if (doc.Activate())
                    {
                        var acadDocument = doc.AutoCadDocument;
                        using (var documentLock = acadDocument.LockDocument(
                            Autodesk.AutoCAD.ApplicationServices.DocumentLockMode.ProtectedAutoWrite, null, null, false))
                        {
                            using (var gwsInterfaceGetter = new GwsInterfaceGetter(acadDocument))
                            {
                                foreach (var feature in features)
                                {
                                    GwsDataStoreConnection connection = new GwsDataStoreConnection(feature.Connection);
                                    string featureClassName = feature.FeatureClassName;
                                    var fids = feature.Fids;

                                    Autodesk.Map.IM.GwsInterface.GwsInterface gwsInterface = gwsInterfaceGetter.GwsInterface;
                                    if (highlight)
                                    {
                                        if (calculateBoundingCube)
                                        {
                                            BoundingCube currentBounds;
                                            gwsInterface.HighlightFeatures(connection, featureClassName, fids, report, out currentBounds);
                                            // Bounds from every feature set and every drawing are
                                            // merged into the first non-null cube, which
                                            // UpdateBounds then grows.
                                            if (currentBounds != null)
                                            {
                                                if (bounds == null)
                                                {
                                                    bounds = currentBounds;
                                                }
                                                else
                                                {
                                                    bounds.UpdateBounds(currentBounds);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            gwsInterface.HighlightFeatures(connection, featureClassName, fids, report);                                            
                                        }
                                    }
                                    else
                                    {
                                        // Unhighlighting ignores the class name and acts on the
                                        // fids only.
                                        gwsInterface.UnHighlightFeatures(connection, fids);
                                    }

                                    if (highlight)
                                    {
                                       // The same watch is stopped after each feature set, giving
                                       // one timing entry per set.
                                       stopWatch.Stop(string.Format(Resources.TimingHighlightFeatures, fids.Count, featureClassName));
                                    }
                                    else
                                    {
                                       stopWatch.Stop(string.Format(Resources.TimingUnHighlightFeatures, fids.Count, featureClassName));
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return bounds;
        }

        /// <summary>
        /// Gets the documents bound to <see cref="DisplayModel"/> or if no document
        /// is bound to <see cref="DisplayModel"/> the active document. If no active
        /// document can be found an empty collection is returned.
        /// </summary>
        /// <returns>
        /// The documents bound to <see cref="DisplayModel"/> or the active document or
        /// an empty collection.
        /// </returns>
        private ICollection<ITargetDocument> GetDocuments()
        {
            List<ITargetDocument> documents = new List<ITargetDocument>();
            IDocumentManager documentManager = this.graphicsGenerator.DocumentManager;

            // Falls back to the active drawing when there is no model or no drawing is bound to
            // it.
            if ((DisplayModel == null) || 
                (documentManager.GetAssociatedDocuments(DisplayModel).Count == 0))
            {
                Autodesk.AutoCAD.ApplicationServices.Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

                // With no active drawing the list stays empty and callers do no drawing work.
                if (null != doc)
                {
                    documents.Add(new TargetDocumentAcad(doc));
                }
            }
            else
            {
                foreach (IMapDocument doc in documentManager.GetAssociatedDocuments(DisplayModel))
                {
                    documents.Add(new TargetDocument(doc));
                }
            }

            return documents;
        }

        /// <summary>
        /// Gets a value indicating whether the document manager is blocked currently..
        /// </summary>
        /// <value>
        ///   <c>true</c> if the document manager is blocked; otherwise, <c>false</c>.
        /// </value>
        private bool IsBlocked
        {
            get 
            {
                // Counts as blocked only when running in a document context while the host is busy
                // with a command.
                return !Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.IsApplicationContext && !Autodesk.AutoCAD.ApplicationServices.Core.Application.IsQuiescent;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the document activation is enabled.
        /// </summary>
        private bool IsDocumentActivationEnabled
        {
            get
            {
                return Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivationEnabled;
            }
        }

        /// <summary>
        /// Gets the feature class from the layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        /// <returns>The feature class of the layer.</returns>
        private string GetFeatureClassFromLayer(MgLayerBase layer)
        {
            if (layer == null)
                return string.Empty;

            // Returns empty for any missing piece, so the caller never looks up a class.
            MgClassDefinition classDef = layer.GetClassDefinition();
            if (classDef == null)
                return string.Empty;

            string ret = classDef.Name;
            if (string.IsNullOrEmpty(ret))
                return string.Empty;

            // Only the part after the last colon names the class, so "Schema:Pipe" gives "Pipe"; a
            // name with no colon gives empty.
            int lastChar = ret.LastIndexOf(":");
            if (lastChar == -1)
                return string.Empty;

            return ret.Substring(lastChar + 1, ret.Length - 1 - lastChar) ;
        }
    }
}
