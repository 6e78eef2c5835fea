using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Plot.Data;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.SpaceGeometry;
using Autodesk.Gis.Map.Platform;
using Autodesk.Map.IM.Display.DisplayModelManagement;

using AcColor = Autodesk.AutoCAD.Colors.Color;
using GraphicPoint = Autodesk.Map.IM.Graphic.Point;
using GraphicPolygon = Autodesk.Map.IM.Graphic.Polygon;

namespace Autodesk.Map.IM.Plot.Api
{
    /// <summary>
    /// An object for manipulating a TBPlot AutoCAD layout.
    /// </summary>
    public partial class PltPlotLayout
    {

        private ObjectId layoutObjectId;
        private Layout layout;
        private Document document;
        private IPlotBase dbPlot;

        /// <summary>
        /// Gets the matching <see cref="PlotRotation"/> for the specified layout orientation, where the <see cref="bool"/>
        /// parameter indicates whether the paper is in landscape mode, and the bool parameter indicates whether the
        /// layout is in landscape mode.
        /// </summary>
        /// <param name="paperIsLandscape">TRUE if the paper is in landscape, FALSE if portrait.</param>
        /// <param name="plotIsLandscape">TRUE if the plot map is in landscape, FALSE if portrait.</param>
        /// <returns></returns>
        private PlotRotation GetPlotRotation(bool plotIsLandscape, bool paperIsLandscape)
        {
            // check for orientation
            if (plotIsLandscape)
            {
                return paperIsLandscape ? PlotRotation.Degrees000 : PlotRotation.Degrees090;
            }

            return paperIsLandscape ? PlotRotation.Degrees090 : PlotRotation.Degrees000;
        }

        /// <summary>
        /// Gets the list of all non-paper space viewports of this plot's layout.
        /// </summary>
        /// <returns></returns>
        private IList<Viewport> GetAllViewports(Layout openLayout)
        {
            // Returns every floating viewport of the layout, whether or not it is linked to this
            // plot. The result is empty when the layout has only its paper space viewport.
            List<Viewport> res = new List<Viewport>();
            ObjectIdCollection viewportIds = openLayout.GetViewports();
            Viewport vp;
            Autodesk.AutoCAD.ApplicationServices.TransactionManager tm = document.TransactionManager;

            foreach (ObjectId viewportId in viewportIds)
            {
                vp = (Viewport)tm.GetObject(viewportId, OpenMode.ForRead); // we don't need to write to it
                // Viewport number 1 is the paper space viewport of the layout itself, so it is
                // skipped; erasing it would break the layout.
                if (1 == vp.Number)
                {
                    // this is the paper space viewport
                    continue;
                }

                res.Add(vp);
            }
            return res;
        }

        /// <summary>
        /// Gets a map of all viewports belonging to this plot, keyed by their <see cref="IPlotMap"/> counterpart, or -1 for 
        /// the viewport of this plot's layout. Expects to be called within a transaction.
        /// </summary>
        /// <returns></returns>
        private IDictionary<long, Viewport> GetPlotOwnedViewports(Layout openLayout)
        {
            // Keys are the map FIDs stored in each viewport's XData. Add throws if two viewports
            // carry the same FID, for example after a viewport is copied along with its XData.
            Dictionary<long, Viewport> res = new Dictionary<long, Viewport>();

            foreach (Viewport viewport in GetAllViewports(openLayout))
            {
                long fid;
                if (IsPlotOwnedViewport(viewport, out fid))
                {
                    // Only viewports whose stored handle equals their own handle get here, so a
                    // copy of a plot viewport, which gets a new handle, is not counted as owned.
                    res.Add(fid, viewport);
                }
            }
            return res;
        }

        /// <summary>
        /// Gets the viewport corresponding to the given <see cref="IPlotMap"/>, or null if no link exists. Expects to be
        /// called within a transaction.
        /// </summary>
        /// <returns></returns>
        private Viewport GetPlotOwnedViewport(Layout openLayout, long requiredFid)
        {
            Viewport actual;

            // The whole viewport map is rebuilt on each call, so the cost grows with the number of
            // viewports in the layout.
            if (GetPlotOwnedViewports(openLayout).TryGetValue(requiredFid, out actual))
            {
                return actual;
            }

            return null;
        }

        /// <summary>
        /// Determines of the given viewport belongs the given <see cref="IPlotBase"/>, by comparing its XData with the
        /// handle of the viewport itself, as previously saved by code when the viewport was created.
        /// If this viewport belongs to a plot map, the pltMapFid is also populated. Expects to be
        /// called within a transaction.
        /// </summary>
        /// <returns></returns>
        private bool IsPlotOwnedViewport(Viewport openViewport, out long plotMapFid)
        {
            // The out value is int.MinValue whenever the method returns false, so callers must
            // check the return value before using it.
            plotMapFid = int.MinValue;

            PltXDataReader reader = new PltXDataReader(openViewport);

            // Viewports without the plot's XData marker are never treated as owned.
            if (!reader.IsTbPlot)
            {
                return false;
            }

            long linkedHandleValue = 0;
            // The handle written at creation time is compared with the viewport's current handle.
            // This tells the original viewport apart from a copied one, since a copy keeps the
            // XData but gets a new handle.
            if (reader.TryGetLong("JALRANIX_TOPOBASE_PLOT_VIEWPORT", ref linkedHandleValue))
            {
                if (openViewport.ObjectId.Handle.Value == linkedHandleValue)
                {
                    // The result depends on the FID entry as well, so a viewport with a matching
                    // handle but no FID is not treated as owned.
                    return reader.TryGetLong("JALRANIX_TOPOBASE_PLOT_VIEWPORT_MAP_FID", ref plotMapFid);
                }
            }

            return false;
        }

        /// <summary>
        /// Erases all viewports of this plot's layout.
        /// </summary>
        private void EraseAllViewports(Layout openLayout)
        {
            foreach (Viewport viewport in GetAllViewports(openLayout))
            {
                // GetAllViewports opens viewports for read only, so each one has to be upgraded
                // before it can be erased. This needs an open transaction.
                viewport.UpgradeOpen();
                viewport.Erase();
            }
        }

        /// <summary>
        /// Gets one or more values from a Layout ExtensionDictionary marked as owned by our plot's
        /// internal records. The returned dictionary includes all keys that had a previously stored value.
        /// </summary>
        /// <param name="keyNames"></param>
        /// <returns></returns>
        private IDictionary<string, string> GetDictionaryEntry(IList<string> keyNames)
        {
            // Throws PlotLayoutNotFoundException when the layout has no extension dictionary, has
            // no plot record, or the record is not marked as a plot record. Keys with no stored
            // value are left out of the result, not set to null.
            string val = null;
            ObjectId plotXrecordId;
            DBDictionary plotXdict;
            PltXDataReader reader = null;
            IDictionary<string, string> res = new Dictionary<string, string>();

            Autodesk.AutoCAD.ApplicationServices.TransactionManager tm = document.TransactionManager;

            try
            {
                // Any AutoCAD exception raised while opening the layout or its dictionary, such as
                // an erased layout, is turned into PlotLayoutNotFoundException by the catch below.
                ObjectId layoutXdictId = ((Layout)tm.GetObject(layoutObjectId, OpenMode.ForRead)).ExtensionDictionary;
                if (layoutXdictId.IsNull)
                {
                    throw new PlotLayoutNotFoundException();
                }
                plotXdict = tm.GetObject(layoutXdictId, OpenMode.ForRead) as DBDictionary;
                if (false == plotXdict.Contains("JALRANIX_TOPOBASE_PLOT_MAIN_LAYOUT"))
                {
                    // no plot dictionary found
                    throw new PlotLayoutNotFoundException();
                }
                plotXrecordId = plotXdict.GetAt("JALRANIX_TOPOBASE_PLOT_MAIN_LAYOUT");
                reader = new PltXDataReader(tm.GetObject(plotXrecordId, OpenMode.ForRead) as Xrecord);

                if (!reader.IsTbPlot)
                {
                    throw new PlotLayoutNotFoundException();
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                // for any exception, treat it as an invalid state...
                throw new PlotLayoutNotFoundException();
            }

            // parse our internal custom objects
            foreach (string keyName in keyNames)
            {
                // val is reset for each key, so a missing key is never given the previous key's
                // value.
                val = null;
                reader.TryGetString(keyName, ref val);
                if (null != val)
                    res.Add(keyName, val);
            }
            return res;
        }

        /// <summary>
        /// Creates a new floating viewport using default database settings.
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="centerPoint"></param>
        /// <returns></returns>
        private Viewport CreateFloatingViewport(Layout openLayoutForWrite, LayerTableRecord viewportLayer, long mapFidOrPlotKey, double width, double height, Point3d centerPoint)
        {
            Database db = document.Database;
            Autodesk.AutoCAD.DatabaseServices.TransactionManager tm = db.TransactionManager;
            // The viewport stays outside the database until it is appended. If anything fails
            // before then, the finally block disposes it so the unmanaged object is not leaked.
            Viewport viewport = new Viewport();
            ObjectId newViewportId;
            bool addedToDatabase = false;
            try
            {
                viewport.SetDatabaseDefaults(db);

                viewport.Width = width;
                viewport.Height = height;

                viewport.CenterPoint = centerPoint;

                // Open the Block table for read
                ObjectId acBlkTblId = db.BlockTableId;
                // The block table is opened here, but the viewport is appended straight to the
                // layout's own block table record.
                tm.GetObject(acBlkTblId, OpenMode.ForRead);

                // Open the Block table record Paper space for write
                ObjectId layoutBTId = openLayoutForWrite.BlockTableRecordId;
                newViewportId = ((BlockTableRecord)tm.GetObject(layoutBTId,
                                                OpenMode.ForWrite)).AppendEntity(viewport);
                // This registers the new entity with the transaction; after this point the
                // transaction owns the viewport, so it must not be disposed here.
                tm.AddNewlyCreatedDBObject(viewport, true);
                addedToDatabase = true;
            }
            finally
            {
                if (!addedToDatabase)
                {
                    viewport.Dispose();
                }
            }

            Viewport res = viewport;

            // Attach the new viewport to the parent layer
            ObjectId layerId = viewportLayer.ObjectId;
            // The layer is opened for write because it is switched off at the end of this method.
            LayerTableRecord ltr = (LayerTableRecord)tm.GetObject(layerId, OpenMode.ForWrite);
            layerId = ltr.ObjectId;
            viewport.LayerId = layerId;

            viewport.Visible = true;

            viewport.Locked = false;
            viewport.UcsFollowModeOn = false;
            viewport.UcsPerViewport = true;
            // Each viewport gets its own UCS, fixed to world, so later UCS changes in the drawing
            // do not shift the map shown in the viewport.
            viewport.SetUcsToWorld();

            PltXDataWriter xw = new PltXDataWriter(viewport);
            // The handle is only known once the viewport has been appended, so the XData is
            // written after AddNewlyCreatedDBObject. IsPlotOwnedViewport later compares this value
            // with the viewport's own handle.
            xw.AddValue("JALRANIX_TOPOBASE_PLOT_VIEWPORT", newViewportId.Handle.Value);
            // The key is the plot map FID, or -1 for the viewport that belongs to the plot's own
            // layout, as looked up by GetPlotLayoutViewport.
            xw.AddValue("JALRANIX_TOPOBASE_PLOT_VIEWPORT_MAP_FID", mapFidOrPlotKey);
            xw.WriteXDataStack();

            res.On = true;
            // The viewport layer itself is turned off, so the viewport frames are hidden from view
            // and from the plot while the viewport contents stay shown.
            ltr.IsOff = true;
            return res;
        }

        /// <summary>
        /// Connects this wrapper to its corresponding AutoCAD layout, that must already exist in the AutoCAD database.
        /// </summary>
        /// <param name="plotBase"></param>
        /// <param name="document"></param>
        /// <param name="layout"></param>
        internal PltPlotLayout(IPlotBase plotBase, Document document, Layout layout)
        {
            // The fields are assigned before the null checks, but the constructor throws when any
            // argument is null, so no instance ever exists with a null field.
            this.layout = layout;
            this.document = document;
            this.dbPlot = plotBase;
            if (null == plotBase)
            {
                throw new ArgumentNullException("plot");
            }
            if (null == document)
            {
                throw new ArgumentNullException("document");
            }
            if (null == layout)
            {
                throw new ArgumentNullException("layout");
            }

            // Only the ObjectId is used afterwards to reopen the layout inside each transaction;
            // the Layout object passed in is kept just for AcadLayout.
            this.layoutObjectId = layout.ObjectId;
        }

        /// <summary>
        /// Gets the <see cref="Viewport"/> for one of the <see cref="IPlotMap"/>s of this plot. The viewport must be within
        /// this plot. If the viewport has been deleted, this method returns null. If the viewport exists but is not linked to this
        /// plot, an <see cref="ArgumentException"/> is thrown. Will not commit the transaction, you must always pass an open layout.
        /// </summary>
        /// <returns></returns>
        internal Viewport GetPlotMapViewport(IPlotMap plotMap, Layout openLayout)
        {
            Viewport viewport = null;
            long reqFid = plotMap.Feature.FID;
            viewport = null;
            // A deleted viewport or one that is not linked to the plot both give null here; no
            // ArgumentException is thrown.
            return GetPlotOwnedViewports(openLayout).TryGetValue(reqFid, out viewport) ? viewport : null;
        }

        /// <summary>
        /// Gets the <see cref="Viewport"/> for this plot's layout. If the viewport has been deleted, this method returns null. 
        /// If the viewport exists but is not linked to this plot, an <see cref="ArgumentException"/> is thrown. Will not 
        /// commit the transaction, you must always pass an open layout.
        /// </summary>
        /// <returns></returns>
        internal Viewport GetPlotLayoutViewport(Layout openLayout)
        {
            Viewport viewport = null;
            // -1 is the key under which the viewport of the plot's own layout is stored, as
            // opposed to the FIDs of plot maps.
            return GetPlotOwnedViewports(openLayout).TryGetValue(-1, out viewport) ? viewport : null;
        }
        #region OpenLayout

        /// <summary>
        /// Opens the drawing layout for read or write access.
        /// </summary>
        /// <param name="openMode">The <see cref="OpenMode"/> desired.</param> 
        /// <param name="assertOnOpen">TRUE to verif that this layout has been successfully opened.</param>
        /// <param name="throwExceptionIfNotExisting">TRUE to throw <see cref="PlotLayoutNotFoundException"/> if the layout does not exist</param>
        /// <exception cref="PlotLayoutNotFoundException">If the layout does not exist</exception>
        internal Layout OpenLayout(OpenMode openMode, bool assertOnOpen, bool throwExceptionIfNotExisting)
        {
            Layout acadLayout;

            try
            {
                // This needs an active transaction from the caller. The assertOnOpen parameter is
                // not read anywhere in this method.
                acadLayout = document.TransactionManager.GetObject(layoutObjectId, openMode) as Layout;
                if (null == acadLayout)
                {
                    if (throwExceptionIfNotExisting)
                    {
                        throw new PlotLayoutNotFoundException();
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // success, make sure this layout is current
                    string name = acadLayout.LayoutName;
                    LayoutManager layoutManager = LayoutManager.Current;
                    // Opening the layout also makes it the current layout, so the drawing view
                    // switches to it as a side effect.
                    if (!layoutManager.CurrentLayout.Equals(name))
                    {
                        layoutManager.CurrentLayout = name;
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // An erased layout counts as not existing, and is handled the same way as a failed
                // cast. Any other AutoCAD error is rethrown unchanged.
                if (ErrorStatus.WasErased == ex.ErrorStatus)
                {
                    if (throwExceptionIfNotExisting)
                    {
                        throw new PlotLayoutNotFoundException();
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    throw;
                }
            }
            return acadLayout;
        }

        /// <summary>
        /// Opens the drawing layout for read or write access.
        /// </summary>
        /// <param name="openMode">The <see cref="OpenMode"/> desired.</param>  
        /// <param name="throwExceptionIfNotExisting">TRUE to throw <see cref="PlotLayoutNotFoundException"/> if the layout does not exist</param>
        /// <exception cref="PlotLayoutNotFoundException">If the layout does not exist</exception>
        internal Layout OpenLayout(OpenMode openMode, bool throwExceptionIfNotExisting)
        {
            return OpenLayout(openMode, true, throwExceptionIfNotExisting);
        }

        /// <summary>
        /// Opens the drawing layout for read or write access.
        /// </summary> 
        /// <param name="openMode">The <see cref="OpenMode"/> desired.</param>  
        /// <exception cref="PlotLayoutNotFoundException">If the layout does not exist</exception>
        internal Layout OpenLayout(OpenMode openMode)
        {
            // This overload returns null for a missing layout and does not throw, whatever its
            // documentation says.
            return OpenLayout(openMode, true, false);
        }

        /// <summary>
        /// Verifies the layout exists. If not, <see cref="PlotLayoutNotFoundException"/> 
        /// is thrown.
        /// </summary> 
        /// <param name="openMode">The <see cref="OpenMode"/> desired.</param>  
        /// <param name="throwExceptionIfNotExisting">TRUE to throw <see cref="PlotLayoutNotFoundException"/> if the layout does not exist</param>
        /// <exception cref="PlotLayoutNotFoundException">Throws Verif that this layout has been successfully 
        /// opened.</exception>
        internal Layout VerifyOpen(OpenMode openMode, bool throwExceptionIfNotExisting)
        {
            return OpenLayout(openMode, false, throwExceptionIfNotExisting);
        }

        /// <summary>
        /// Initializes or re-initializes the current TB Plot layout into a sane state, suitable for plotting and for
        /// creating viewports.
        /// </summary>
        /// <param name="refreshPlotters">TRUE to force a reload of the plotters</param>
        public void ResetPaper(bool refreshPlotters)
        {
            ResetPaper(refreshPlotters, null, null);
        }

        /// <summary>
        /// Initializes or re-initializes the current TB Plot layout into a sane state, suitable for plotting and for
        /// creating viewports.
        /// </summary>
        /// <param name="refreshPlotters"></param>
        /// <param name="plotMarginOffsetX">Optionally indicates a non-standard plotter offset.</param>
        /// <param name="plotMarginOffsetY">Optionally indicates a non-standard plotter offset.</param>
        public void ResetPaper(bool refreshPlotters, double? plotMarginOffsetX, double? plotMarginOffsetY)
        {
            // The existence check runs in its own lock and transaction, before the lock below is
            // taken.
            if (!LayoutExists)
            {
                throw new PlotLayoutNotFoundException("The TB Plot AutoCAD layout does not exist any more.");
            }

            using (PltDocumentLocker lock1 = new PltDocumentLocker(document))
            using (Transaction tr = document.TransactionManager.StartTransaction())
            {
                Layout layout = OpenLayout(OpenMode.ForRead, true, true);
                ResetPaper(layout, refreshPlotters, plotMarginOffsetX, plotMarginOffsetY);
                tr.Commit();
                // The layout is updated only after the commit, so it reflects the new plot
                // settings.
                UpdateLayout();
            }
        }

        /// <summary>
        /// Initializes or re-initializes the current TB Plot layout into a sane state, suitable for plotting and for
        /// creating viewports, using the paper metrics of the <see cref="IPlotBase"/> and the printer configuration of the
        /// AutoCAD plotter manager.
        /// </summary>
        public void ResetPaper()
        {
            ResetPaper(false, null, null);
        }

        /// <summary>
        /// Initializes or re-initializes the current TB Plot layout into a sane state, suitable for plotting and for
        /// creating viewports. Uses the paper metrics of the <see cref="IPlotBase"/> and the printer configuration of the
        /// AutoCAD plotter manager.
        /// </summary>
        /// <param name="plotMarginOffsetX">Optionally indicates a non-standard plotter offset.</param>
        /// <param name="plotMarginOffsetY">Optionally indicates a non-standard plotter offset.</param>
        public void ResetPaper(double? plotMarginOffsetX, double? plotMarginOffsetY)
        {
            ResetPaper(false, plotMarginOffsetX, plotMarginOffsetY);
        }

        /// <summary>
        /// Resets a layout by erasing its viewports, and sets the paper size, orientation, and margins.
        /// </summary>
        /// <param name="layout"></param>
        /// <param name="refreshPlotters">TRUE to force a reload of the plotters</param>
        internal void ResetPaper(Layout openLayout, bool refreshPlotters, double? marginOffsetX, double? marginOffsetY)
        {
            string plotterName = null;
            PlotSettingsValidator v;

            string paperName = null;
            PltAutoCadConnector conn = PltAutoCadConnector.GetCurrent(dbPlot.Connection);

            Autodesk.AutoCAD.ApplicationServices.TransactionManager transactionManager = document.TransactionManager;

            plotterName = null;

            try
            {
                PltPlotter plotter = null;
                PltPaper paper;

                ObjectId xDictionaryId = openLayout.ExtensionDictionary;
                DBDictionary xDictionary;
                xDictionary = (DBDictionary)transactionManager.GetObject(xDictionaryId, OpenMode.ForRead);
                // GetAt throws KeyNotFound when the plot record is missing; the catch below turns
                // that into PlotLayoutNotFoundException.
                ObjectId xRecordId = xDictionary.GetAt("JALRANIX_TOPOBASE_PLOT_MAIN_LAYOUT");
                Xrecord xRecord = (Xrecord)transactionManager.GetObject(xRecordId, OpenMode.ForRead);
                PltXDataReader r = new PltXDataReader(xRecord);

                r.TryGetString("ADSK_TOPOBASE_PLOT_PLOTTER", ref plotterName);
                r.TryGetString("ADSK_TOPOBASE_PLOT_PAPER", ref paperName);

                // The plotter and paper stored in the layout win. If either one is missing, both
                // are taken from the plot's PlotInfo, so a stored plotter is never paired with a
                // paper from somewhere else.
                if (string.IsNullOrEmpty(plotterName) || string.IsNullOrEmpty(paperName))
                {
                    IPlotInfo info = dbPlot.PlotInfo;
                    plotterName = info.PlotterName;
                    paperName = info.PaperName;
                }

                if (string.IsNullOrEmpty(plotterName))
                {
                    // none was given as parameter!
                    throw new PlotterNotFoundException(dbPlot);
                }

                // refreshPlotters forces the connector to reload its plotter list before the
                // lookup.
                plotter = conn.GetPlotter(plotterName, refreshPlotters);
                if (null == plotter)
                {
                    throw new PlotterNotFoundException(plotterName);
                }
                if (!string.IsNullOrEmpty(paperName))
                {
                    paper = plotter.GetPaper(paperName);
                    if (null != paper)
                    {
                        // Nothing in the layout is changed until both the plotter and the paper
                        // have been found. If either lookup fails, the layout and its viewports
                        // are left untouched.
                        openLayout.UpgradeOpen();

                        // erase existing viewports
                        EraseAllViewports(openLayout);

                        v = PlotSettingsValidator.Current;
                        v.SetPlotConfigurationName(openLayout, plotterName, paperName);

                        Point2d origin = new Point2d(0.0, 0.0);
                        v.SetPlotOrigin(openLayout, origin);
                        v.SetPlotType(openLayout, Autodesk.AutoCAD.DatabaseServices.PlotType.Layout);
                        v.SetUseStandardScale(openLayout, true);
                        // Paper units and a 1:1 scale are set so that one paper unit is one
                        // millimetre; the viewport sizes computed in CreatePlotMapViewport depend
                        // on this.
                        v.SetPlotPaperUnits(openLayout, PlotPaperUnit.Millimeters);
                        v.SetStdScaleType(openLayout, StdScaleType.StdScale1To1);

                        // Find out paper dimensions to apply paper rotation
                        Point2d paperSize = openLayout.PlotPaperSize;
                        double paperWidth = paperSize.X;
                        double paperHeight = paperSize.Y;

                        IPlotInfo plotInfo = dbPlot.PlotInfo;
                        bool plotIsLandscape;
                        plotIsLandscape = plotInfo.IsLandscape;

                        // A square paper counts as portrait.
                        bool paperLandscapeByGeometry = (paperWidth > paperHeight);

                        PlotRotation rotation = GetPlotRotation(plotIsLandscape, paperLandscapeByGeometry);

                        v.SetPlotRotation(openLayout, rotation);

                        bool hasMarginX = false;
                        double marginX = 0;
                        // An explicit offset overrides the one stored in PlotInfo. An explicit NaN
                        // or infinity is ignored and does not fall back to PlotInfo, so that axis
                        // becomes 0.
                        if (!marginOffsetX.HasValue)
                        {
                            double? doubleValue = plotInfo.PlotMarginOffsetX;
                            hasMarginX = doubleValue.HasValue;
                            if (hasMarginX)
                            {
                                marginX = doubleValue.Value;
                            }
                        }
                        else
                        {
                            double a = marginOffsetX.Value;
                            if (!double.IsNaN(a) && !double.IsInfinity(a))
                            {
                                hasMarginX = true;
                                marginX = a;
                            }
                        }
                        bool hasMarginY = false;
                        double marginY = 0;
                        if (!marginOffsetY.HasValue)
                        {
                            double? doubleValue = plotInfo.PlotMarginOffsetY;
                            hasMarginY = doubleValue.HasValue;
                            if (hasMarginY)
                            {
                                marginY = doubleValue.Value;
                            }
                        }
                        else
                        {
                            double b = marginOffsetY.Value;
                            if (!double.IsNaN(b) && !double.IsInfinity(b))
                            {
                                hasMarginY = true;
                                marginY = b;
                            }
                        }


                        // When only one axis has an offset, the other axis is set to 0. For
                        // example, X = 5 with no Y gives an origin of (5, 0).
                        if (hasMarginX || hasMarginY)
                        {
                            Point2d dummyst = new Point2d(marginX, marginY);
                            v.SetPlotOrigin(openLayout, dummyst);
                        }

                        return;
                    }
                }

                // This is reached when the paper name is empty or the plotter does not have that
                // paper.
                throw new PaperNotFoundException();
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                // InvalidInput from the settings validator is reported as an unknown plotter,
                // naming it when the name is known.
                if (ErrorStatus.InvalidInput == ex.ErrorStatus)
                {
                    if (string.IsNullOrEmpty(plotterName))
                    {
                        throw new PlotterNotFoundException(dbPlot);
                    }
                    else
                    {
                        throw new PlotterNotFoundException(plotterName);
                    }
                }
                else if (ErrorStatus.NotApplicable == ex.ErrorStatus)
                {
                    throw new PlotConfigurationInvalidException();
                }
                else if (ErrorStatus.WasErased == ex.ErrorStatus
                    || ErrorStatus.KeyNotFound == ex.ErrorStatus)
                {
                    throw new PlotLayoutNotFoundException();
                }
                else
                {
                    // Error status 140 is reported as a viewport that cannot be changed; every
                    // other status is reported as an invalid configuration.
                    if (140 == (int)ex.ErrorStatus)
                    {
                        throw new PlotViewportNotChangeableException();
                    }
                    throw new PlotConfigurationInvalidException();
                }
            }
        }
        #endregion
        /// <summary>
        /// Gets the AutoCAD layout that this wrapper was constructed with.
        /// </summary>
        internal Layout AcadLayout
        {
            get
            {
                return layout;
            }
        }

        /// <summary>
        /// Gets the <see cref="Document"/> of this wrapper.
        /// </summary>
        internal Document AcadDocument
        {
            get
            {
                return document;
            }
        }

        /// <summary>
        /// Creates a new viewport in the currently open layout, representing the given <see cref="IPlotMap"/>.
        /// </summary>
        /// <param name="plotMap"></param>
        /// <param name="viewportLayer"></param>
        /// <param name="dmMap">The display model map associated with the plot map</param>
        /// <param name="displayModelLengthUnit">If True, the viewport is sized using the feature filter and scale of the plot map's display model map</param>
        /// <exception cref="MapPlaceHolderInvalidException">If a filter was specified but was not valid or compatible with the map's scale</exception>
        /// <returns></returns>
        internal PltPlotViewport CreatePlotMapViewport(IPlotMap plotMap, LayerTableRecord viewportLayer, AcMapMap dmMap, bool displayModelLengthUnit)
        {
            using (PltDocumentLocker lock1 = new PltDocumentLocker(document))
            using (Transaction tran = document.TransactionManager.StartTransaction())
            {
                Viewport viewport;
                MeasuringUnit physicalUnit, paperUnit = default(MeasuringUnit);
                double paperMargin = 0, paperMarginTop = 0;

                // This throws PlotLayoutNotFoundException if the layout is gone. Opening it for
                // write is needed to append the viewport.
                Layout layoutWrite = OpenLayout(OpenMode.ForWrite, true, true);
                Extents2d paperMargins = layoutWrite.PlotPaperMargins;

                PlotRotation paperRotation = default(PlotRotation);
                GetPaperSizeSettings(layoutWrite, ref paperRotation, ref paperUnit, ref paperMarginTop, ref paperMargin);

                double xDiffPaper, yDiffPaper, widthPxArea, heightPxArea;
                double xDiffModel, yDiffModel, widthModelPxArea, heightModelPxArea;

                GraphicPolygon plotCapture = plotMap.PlotCapture;
                GraphicPoint p1PlotGeometry = dbPlot.PaperCover[0];
                GraphicPoint p1PlotCapture = plotCapture[0];

                TBConnection conn = dbPlot.Connection.Connection;
                physicalUnit = conn.GetUnit(MeasuringUnitType.Length);
                MeasuringUnit angleUnit = conn.GetUnit(MeasuringUnitType.Angle);
                // the plot rotation is converted to degrees: apply rotation for rotated maps anyway
                double paperRotationPlotFall = Conversion.FromUnitToUnit(dbPlot.Rotation, angleUnit, MeasuringUnit.AngleDegree);
                // The capture origin is rotated back by the plot rotation around the paper cover's
                // first corner. The difference between the two gives the offset of the map on the
                // paper, still in model units.
                GraphicPoint pX2 = GeomUtils.Rotate(p1PlotGeometry, p1PlotCapture, -paperRotationPlotFall);
                xDiffPaper = pX2.X - p1PlotGeometry.X;
                yDiffPaper = pX2.Y - p1PlotGeometry.Y;
                // The capture polygon's first three corners give its width (0 to 1) and height (1
                // to 2) in model units.
                widthModelPxArea = plotCapture[1].Distance2D(p1PlotCapture);
                heightModelPxArea = plotCapture[2].Distance2D(plotCapture[1]);

                Scale plotScale = dbPlot.PlotScale;

                xDiffModel = yDiffModel = 0;
                if (0 != xDiffPaper)
                {
                    // The scale is applied to the absolute value and the sign is put back
                    // afterwards, so negative offsets convert the same way as positive ones.
                    xDiffModel = plotScale.GetPaperLength(Math.Abs(xDiffPaper), physicalUnit, paperUnit);
                    if (xDiffPaper < 0)
                        xDiffModel = xDiffModel * -1;
                }
                if (0 != yDiffPaper)
                {
                    yDiffModel = plotScale.GetPaperLength(Math.Abs(yDiffPaper), physicalUnit, paperUnit);
                    if (yDiffPaper < 0)
                        yDiffModel = yDiffModel * -1;
                }

                // The same plot scale converts the sizes to paper units. For example, at 1:500 a
                // capture 100 m wide gives 200 mm on paper.
                widthPxArea = plotScale.GetPaperLength(widthModelPxArea, physicalUnit, paperUnit);
                heightPxArea = plotScale.GetPaperLength(heightModelPxArea, physicalUnit, paperUnit);

                Point3d maxScreenRes;
                // On rotated paper the margins swap axes. The X position uses the top margin and
                // the Y position uses the left margin.
                if (PlotRotation.Degrees000 != paperRotation)
                {
                    maxScreenRes = new Point3d((widthPxArea * 0.5) + xDiffModel - (paperMargins.MaxPoint.Y), (heightPxArea * 0.5) + yDiffModel - paperMargins.MinPoint.X, 0);
                }
                else
                {
                    // The viewport centre is half its size plus the offset, shifted by the
                    // printable margin. For example, width 200 with offset 10 and margin 5 gives X
                    // = 100 + 10 - 5 = 105.
                    maxScreenRes = new Point3d((widthPxArea * 0.5) + xDiffModel - paperMargins.MinPoint.X, (heightPxArea * 0.5) + yDiffModel - paperMargins.MinPoint.Y, 0);
                }
                viewport = CreateFloatingViewport(layoutWrite, viewportLayer, plotMap.Feature.FID, widthPxArea, heightPxArea, maxScreenRes);

                // NaN means that no display-model filter size was found; that is checked below to
                // fall back to the map scale.
                double filterWw = double.NaN, filterWh = double.NaN/*Paper height corresponds to world width*/;

                // if the viewport must be sized according to the display model filter and extent,
                // do it now
                if (displayModelLengthUnit && !plotMap.IsMainMap() &&
                    plotMap.IsCaptureDefined(CaptureDefinitions.Filter))
                {
                    // use display model dimensions to size the plot map
                    Point3D filterCenter = default(Point3D);
                    Vector3D filterWidth = default(Vector3D), filterHeight = default(Vector3D);
                    bool is3d = false;
                    IDisplayModelMap dwfMap = null; // not used
                    // A plot map that is not the main map, with a filter that cannot be resolved,
                    // is rejected; the viewport created above is discarded because the transaction
                    // is not committed.
                    if (!PltApiUtils.GetSpatialFilterForPlotMap(plotMap, ref dwfMap, ref is3d, ref filterCenter, ref filterWidth, ref filterHeight))
                    {
                        throw new MapPlaceHolderInvalidException(plotMap,
                            InvalidMapPlaceHolderConfigType.Geometry | InvalidMapPlaceHolderConfigType.Scale);
                    }
                    filterWw = filterWidth.Length;
                    filterWh = filterHeight.Length;
                }

                
                if (plotMap.IsCaptureDefined(CaptureDefinitions.WorldCapture))
                {
                    GraphicPoint wp1 = plotMap.WorldCapture;
                    double worldx = wp1.X;
                    double worldy = wp1.Y;

                    // transform  rotation of the map world capture rectangle
                    // into this appropriate AutoCad unit
                    double mapRotation = plotMap.Orientation;
                    if (0 != mapRotation)
                    {
                        // AutoCAD expects the twist angle in radians, so the map
                        // rotation is converted from the connection's angle unit first.
                        double orient = Conversion.FromUnitToUnit(mapRotation, angleUnit, MeasuringUnit.DecimalDegree) * Math.PI / 180.0;
                        viewport.TwistAngle = orient;
                        Point2d origin = new Point2d(worldx, worldy);
                        // The world origin is rotated by the same angle so that the view centre
                        // lines up with the twisted view.
                        origin = origin.RotateBy(orient, Point2d.Origin);
                        worldx = origin.X;
                        worldy = origin.Y;
                    }
                    else
                        viewport.TwistAngle = 0;

                    // if the view area was not specified using map and model length,
                    // use now scale to compute it
                    if (double.IsNaN(filterWw))
                    {
                        Scale mapScale = plotMap.PlotMapScale;
                        // The paper size is converted back to model length at the plot map's own
                        // scale, which may differ from the plot scale.
                        filterWw = mapScale.GetModelLength(widthPxArea, paperUnit, physicalUnit);
                        filterWh = mapScale.GetModelLength(heightPxArea, paperUnit, physicalUnit);
                    }

                    // The world capture point is the lower-left corner, so half the view size is
                    // added to get the centre.
                    Point2d displayCenter = new Point2d((filterWw * 0.5) + worldx, (filterWh * 0.5) + worldy);

                    viewport.ViewCenter = displayCenter;
                    viewport.ViewHeight = filterWh;
                    viewport.On = true;
                }
                else
                {
                    // A map with no world capture still gets a viewport, but it is switched off.
                    viewport.On = false;
                }

                // since the new viewport is created, we need to switch into the paperspace once more.
                // otherwise calling editor.RegenAll() will cause an eQinvalidSwitchToRender exception.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.SwitchToPaperSpace();
                // CVPORT 1 makes the paper space viewport active, as the paper space switch above
                // requires.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("CVPORT", 1);

                // update the view from the viewport.
                viewport.UpdateDisplay();

                tran.Commit();
                // The wrapper keeps only the ObjectId, so it stays valid after this transaction
                // ends.
                return new PltPlotViewport(plotMap, document, layoutWrite, viewport.ObjectId);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the AutoCAD layout of this plot exists.
        /// </summary>
        public bool LayoutExists
        {
            get
            {
                using (PltDocumentLocker lock1 = new PltDocumentLocker(document))
                using (Transaction tran = document.Database.TransactionManager.StartTransaction())
                {
                    // A missing or erased layout gives false here, not an exception.
                    Layout layout = OpenLayout(OpenMode.ForRead, true, false);
                    tran.Commit();
                    return (null != layout);
                }
            }
        }

        /// <summary>
        /// Sends this plot to the plotter.
        /// </summary>
        /// <param name="showProgressDialog">TRUE to show the <see cref="ProcessPlotDialog"/> during the plotting process. 
        /// If true with High Quality Printing, ignored by AutoCAD, or may cause crash with Non-Native quality.</param>
        /// <param name="nbrCopies">The number of copies to print.</param>
        /// <returns></returns>
        public bool SendToPlotter(bool showProgressDialog, int nbrCopies)
        {
            return SendToPlotter(showProgressDialog, nbrCopies, true);
        }

        /// <summary>
        /// Sends this plot to the plotter of its layout.
        /// </summary>
        /// <param name="showProgressDialog">TRUE to show the host's plot progress (the console host has none to show).</param>
        /// <param name="nbrCopies">The number of copies to print.</param>
        /// <param name="honorPrintToFile">TRUE to plot to the file the plot's output settings name, where the plotter can.</param>
        /// <returns>TRUE when the plot was sent.</returns>
        public bool SendToPlotter(bool showProgressDialog, int nbrCopies, bool honorPrintToFile)
        {
            if (nbrCopies < 1)
            {
                throw new ArgumentException("At least one copy must be plotted", "nbrCopies");
            }
            if (!PlottingServiceAvailable)
            {
                throw new PlotEngineBussyException();
            }

            string plotterName;
            using (PltDocumentLocker lock1 = new PltDocumentLocker(document, false))
            using (Transaction tr = document.TransactionManager.StartTransaction())
            {
                plotterName = OpenLayout(OpenMode.ForRead, true, true).PlotConfigurationName;
                tr.Commit();
            }

            string plotToFileName;
            bool mustPlotToFile;
            PltApiUtils.VerifyAndSetPlottedFileName(plotterName, dbPlot.PlotInfo, honorPrintToFile, false, out plotToFileName, out mustPlotToFile);

            using (PltDocumentLocker lock2 = new PltDocumentLocker(document, false))
            using (Autodesk.AutoCAD.PlottingServices.PlotInfo plotInfo = new Autodesk.AutoCAD.PlottingServices.PlotInfo())
            using (PlotPageInfo pageInfo = new PlotPageInfo())
            using (PlotEngine engine = PlotFactory.CreatePublishEngine())
            {
                plotInfo.Layout = layoutObjectId;
                try
                {
                    engine.BeginPlot(null, null);
                    engine.BeginDocument(plotInfo, document.Name, null, nbrCopies, mustPlotToFile, plotToFileName);
                    engine.BeginPage(pageInfo, plotInfo, true, null);
                    engine.BeginGenerateGraphics(null);
                    engine.EndGenerateGraphics(null);
                    engine.EndPage(null);
                    engine.EndDocument(null);
                    engine.EndPlot(null);
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                    throw new PlotConfigurationInvalidException();
                }
                catch (System.IO.IOException ioEx)
                {
                    throw new PlotOutputFileAccessException(ioEx);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the paper settings of the open layout: its rotation, its unit, and the top and left printable
        /// margins (millimetres).
        /// </summary>
        private void GetPaperSizeSettings(Layout openLayout, ref PlotRotation paperRotation, ref MeasuringUnit paperUnit, ref double paperMarginTop, ref double paperMargin)
        {
            paperRotation = openLayout.PlotRotation;
            paperUnit = (PlotPaperUnit.Inches == openLayout.PlotPaperUnits) ? MeasuringUnit.Inch : MeasuringUnit.Millimeter;
            Extents2d margins = openLayout.PlotPaperMargins;
            paperMarginTop = margins.MaxPoint.Y;
            paperMargin = margins.MinPoint.X;
        }

        /// <summary>
        /// Draws the layout again after its plot settings changed.
        /// </summary>
        private void UpdateLayout()
        {
            document.Editor.Regen();
        }

        /// <summary>
        /// Creates the viewport of this plot's layout: it covers the plot's paper (at the plot's scale, less
        /// the printable margin) and shows the plot's paper cover in model space, turned by the plot's
        /// rotation. The viewport is stored under the key -1.
        /// </summary>
        internal PltPlotViewport CreateLayoutViewport(AcMapMap layoutMap, LayerTableRecord viewportLayer)
        {
            using (PltDocumentLocker lock1 = new PltDocumentLocker(document))
            using (Transaction tran = document.TransactionManager.StartTransaction())
            {
                MeasuringUnit paperUnit = default(MeasuringUnit);
                double paperMargin = 0, paperMarginTop = 0;
                PlotRotation paperRotation = default(PlotRotation);

                Layout layoutWrite = OpenLayout(OpenMode.ForWrite, true, true);
                Extents2d paperMargins = layoutWrite.PlotPaperMargins;
                GetPaperSizeSettings(layoutWrite, ref paperRotation, ref paperUnit, ref paperMarginTop, ref paperMargin);

                GraphicPolygon cover = dbPlot.PaperCover;
                TBConnection conn = dbPlot.Connection.Connection;
                MeasuringUnit physicalUnit = conn.GetUnit(MeasuringUnitType.Length);
                MeasuringUnit angleUnit = conn.GetUnit(MeasuringUnitType.Angle);
                double widthModel = cover[1].Distance2D(cover[0]);
                double heightModel = cover[2].Distance2D(cover[1]);
                Scale plotScale = dbPlot.PlotScale;
                double width = plotScale.GetPaperLength(widthModel, physicalUnit, paperUnit);
                double height = plotScale.GetPaperLength(heightModel, physicalUnit, paperUnit);

                Point3d center = (PlotRotation.Degrees000 != paperRotation)
                    ? new Point3d((width * 0.5) - paperMargins.MaxPoint.Y, (height * 0.5) - paperMargins.MinPoint.X, 0)
                    : new Point3d((width * 0.5) - paperMargins.MinPoint.X, (height * 0.5) - paperMargins.MinPoint.Y, 0);
                Viewport viewport = CreateFloatingViewport(layoutWrite, viewportLayer, -1, width, height, center);

                viewport.ViewCenter = new Point2d((cover[0].X + cover[2].X) * 0.5, (cover[0].Y + cover[2].Y) * 0.5);
                viewport.ViewHeight = heightModel;
                viewport.TwistAngle = Conversion.FromUnitToUnit(dbPlot.Rotation, angleUnit, MeasuringUnit.Radian);
                viewport.On = true;

                Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.SwitchToPaperSpace();
                viewport.UpdateDisplay();

                tran.Commit();
                PltPlotViewport result = new PltPlotViewport(dbPlot, document, layoutWrite, viewport.ObjectId);
                result.DmMap = layoutMap;
                return result;
            }
        }

        #region PlottingServiceAvailable
        /// <summary>
        /// Gets a value indicating whether the AutoCAD printing service is available.
        /// </summary>
        public bool PlottingServiceAvailable
        {
            get
            {
                // Plotting is available only while no other plot is in progress.
                return (PlotFactory.ProcessPlotState == ProcessPlotState.NotPlotting);
            }
        }
        #endregion

        /// <summary>
        /// Gets an enumeration over the list of viewports currently contained within this plot's layout if the
        /// TB Plot layout exists, and in the order in which they were created.
        /// </summary>
        public IEnumerable<PltPlotViewport> Viewports
        {
            get
            {
                List<PltPlotViewport> wrappedViewports = new List<PltPlotViewport>();
                using (PltDocumentLocker lock1 = new PltDocumentLocker(document))
                using (Transaction tr = document.TransactionManager.StartTransaction())
                {
                    // open layout for read
                    Layout layout = OpenLayout(OpenMode.ForRead, true, true);
                    Viewport plotMapViewport;

                    // the paper space map must be included first
                    Viewport vpLayoutMap = GetPlotLayoutViewport(layout);
                    bool hasLayoutMap = (null != vpLayoutMap);
                    if (hasLayoutMap)
                    {
                        ObjectId oid = vpLayoutMap.ObjectId;
                        wrappedViewports.Add(new PltPlotViewport(dbPlot, document, layout, oid));
                    }

                    // get viewports aligned with plot maps
                    IDictionary<long, Viewport> dicLinkedViewports = GetPlotOwnedViewports(layout);
                    foreach (IPlotMap plotMap in dbPlot.Maps)
                    {
                        plotMapViewport = null;
                        if (dicLinkedViewports.TryGetValue(plotMap.Feature.FID, out plotMapViewport))
                        {
                            ObjectId oid = plotMapViewport.ObjectId;
                            wrappedViewports.Add(new PltPlotViewport(plotMap, document, layout, oid));
                        }
                    }
                    tr.Commit();
                }
                return wrappedViewports;
            }
        }
    }
}
