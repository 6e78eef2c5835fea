using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.Platform;
using Autodesk.Gis.Map.Platform.Interop;
using Handles;
using ManagedMapApi;
using OSGeo.MapGuide;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Autodesk.Map.IM.Plot.Api {
    /// <remarks>
    /// <para>
    /// This object provides operations to examine the topology wizard objects which are embeded inside an ACAD document.
    /// </para>
    /// <para>
    /// <b>This class is designed to require minimal initialization arguments.</b> You can instatiate one of these objects at any time assuming you have a reference to the <see cref="Autodesk.AutoCAD.ApplicationServices.Document"/> that topology plot inspection should be performed on.
    /// </para>
    /// </remarks>
    public partial class PltDwgInspector {
        #region Data
        private Autodesk.AutoCAD.ApplicationServices.Document acadDocument;
        #endregion

        #region Construction
        /// <summary>
        /// Instatiate an inspector that inspects the passed in <see cref="Autodesk.AutoCAD.ApplicationServices.Document"/> for topology wizard objects which have been embeded into the document
        /// </summary>
        /// <param name="acadDocumentArg">
        /// The <see cref="Autodesk.AutoCAD.ApplicationServices.Document"/> to do inspection upon.
        /// </param>
        public PltDwgInspector(Autodesk.AutoCAD.ApplicationServices.Document acadDocumentArg) {
            if (null == acadDocumentArg) {
                throw new ArgumentNullException("acadDocumentArg");
            }
            this.acadDocument = acadDocumentArg;
        }
        #endregion

        #region Plot records
        /// <summary>The name of a plot layout's record in the layout's extension dictionary.</summary>
        internal const string PlotLayoutRecordName = "JALRANIX_TOPOBASE_PLOT_MAIN_LAYOUT";

        /// <summary>The plot record of the layout (carrying the plot's data), or null when it is no plot's layout.</summary>
        internal static Xrecord GetPlotRecord(Layout openLayout, Autodesk.AutoCAD.DatabaseServices.TransactionManager tm) {
            ObjectId extensionId = openLayout.ExtensionDictionary;
            if (extensionId.IsNull) {
                return null;
            }
            DBDictionary extension = (DBDictionary)tm.GetObject(extensionId, OpenMode.ForRead);
            if (!extension.Contains(PlotLayoutRecordName)) {
                return null;
            }
            Xrecord record = tm.GetObject(extension.GetAt(PlotLayoutRecordName), OpenMode.ForRead) as Xrecord;
            return (null != record && new PltXDataReader(record).IsTbPlot) ? record : null;
        }

        /// <summary>
        /// The plot layout of the drawing (the first layout with a plot record) and its record; null (and no
        /// record) when the drawing has none.
        /// </summary>
        public Layout GetLayout(ref Xrecord plotRecord) {
            plotRecord = null;
            using (PltDocumentLocker ltk = new PltDocumentLocker(acadDocument, /*dirty*/false)) {
                var tm = acadDocument.TransactionManager;
                using (TransactionHandle usrTransaction = new TransactionHandle()) {
                    if (null == tm.TopTransaction) {
                        usrTransaction.reset(tm.StartTransaction());
                    }
                    Layout found = null;
                    DBDictionary layouts = (DBDictionary)tm.GetObject(acadDocument.Database.LayoutDictionaryId, OpenMode.ForRead);
                    foreach (DBDictionaryEntry entry in layouts) {
                        Layout layout = (Layout)tm.GetObject(entry.Value, OpenMode.ForRead);
                        Xrecord record = GetPlotRecord(layout, tm);
                        if (null != record) {
                            found = layout;
                            plotRecord = record;
                            break;
                        }
                    }
                    if (null != usrTransaction.GetHandle()) {
                        usrTransaction.op_MemberSelection().Commit();
                    }
                    return found;
                }
            }
        }

        /// <summary>Removes the given maps from the drawing; null removes every map the plot owns.</summary>
        internal void DeletePlotOwnedMaps(ICollection<AcMapMap> toDelete) {
            if (null == toDelete) {
                toDelete = GetPlotOwnedMaps();
            }
            using (PltDocumentLocker ltk = new PltDocumentLocker(acadDocument, /*dirty*/false)) {
                AcMapMapManagementService mms = AcMapMapManagementService.GetInstance(acadDocument.Database);
                foreach (AcMapMap map in toDelete) {
                    mms.GetMaps().Remove(map);
                }
            }
        }

        /// <summary>The blocks the plot owns (marked with plot data), each with the references that insert it.</summary>
        internal IDictionary<BlockTableRecord, ICollection<BlockReference>> GetPlotOwnedBlockReferences() {
            var tm = acadDocument.TransactionManager;
            IDictionary<BlockTableRecord, ICollection<BlockReference>> result = new Dictionary<BlockTableRecord, ICollection<BlockReference>>();
            foreach (BlockTableRecord btr in PltApiUtils.GetAllBlocks(acadDocument.Database)) {
                if (!new PltXDataReader(btr).IsTbPlot) {
                    continue;
                }
                List<BlockReference> references = new List<BlockReference>();
                foreach (ObjectId referenceId in btr.GetBlockReferenceIds(true, false)) {
                    BlockReference reference = (BlockReference)tm.GetObject(referenceId, OpenMode.ForRead);
                    if (!reference.IsErased) {
                        references.Add(reference);
                    }
                }
                result.Add(btr, references);
            }
            return result;
        }

        /// <summary>The layers the plot owns (marked with plot data).</summary>
        internal ICollection<LayerTableRecord> GetPlotOwnedLayers() {
            var tm = acadDocument.TransactionManager;
            List<LayerTableRecord> result = new List<LayerTableRecord>();
            LayerTable lt = (LayerTable)tm.GetObject(acadDocument.Database.LayerTableId, OpenMode.ForRead);
            foreach (ObjectId id in lt) {
                LayerTableRecord ltr = (LayerTableRecord)tm.GetObject(id, OpenMode.ForRead);
                if (!ltr.IsErased && new PltXDataReader(ltr).IsTbPlot) {
                    result.Add(ltr);
                }
            }
            return result;
        }
        #endregion

        #region Interface
        /// <summary>
        /// Gets the <see cref="Layout"/> that was last written into the DWG, or <code>null</code>.
        /// </summary>
        public Layout GetLayout() {
            Xrecord dummy = null;
            return GetLayout(ref dummy);
        }

        /// <summary>
        /// Returns the maps in the DWG that are owned by our plot executor.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Only call this method on an active document.
        /// </para>
        /// </remarks>
        /// <returns>
        /// NEVER <code>null</code>
        /// </returns>
        public ICollection<AcMapMap> GetPlotOwnedMaps() {
            if (acadDocument != Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument) {
                throw new InvalidOperationException("GetPlotOwnedMaps must only be called if this PltDwgInspector's document is currently active");
            }

            // The lock is taken without marking the document dirty, since this method only reads
            // the maps.
            using (PltDocumentLocker ltk = new PltDocumentLocker(acadDocument, /*dirty*/false)) {
                using (TransactionHandle usrTransaction = new TransactionHandle()) {
                    Autodesk.AutoCAD.ApplicationServices.TransactionManager tm = acadDocument.TransactionManager;
                    // A transaction is started only when none is open; otherwise the caller's top
                    // transaction is reused, and committing and ending it stays with the caller.
                    if (null == tm.TopTransaction) {
                        usrTransaction.reset(tm.StartTransaction());
                    }

                    AcMapMapManagementService mms = AcMapMapManagementService.GetInstance(acadDocument.Database);
                    List<AcMapMap> toReturn = new List<AcMapMap>();
                    foreach (AcMapMap map in mms.GetMaps()) {
                        // The plot mark is stored as XData on the display-manager map object, not
                        // on the map itself, so each map is resolved to that object before it is
                        // checked.
                        ObjectId dm = AcMapDisplayManagementService.GetDMMapFromMap(map);
                        PltXDataReader dict = new PltXDataReader(tm.GetObject(dm, OpenMode.ForRead));
                        if (!dict.IsTbPlot) {
                            continue;
                        }

                        toReturn.Add(map);
                    }

                    // The handle is non-null only if this method started the transaction, so only
                    // a transaction started here is committed here.
                    if (null != usrTransaction.GetHandle()) {
                        usrTransaction.op_MemberSelection().Commit();
                    }

                    return toReturn;
                }
            }
        }

        /// <summary>
        /// Gets the marked-managed viewport layer in the AutoCAD Database, which contains all "To Be plotted" viewports, or <code>null</code> if non exist.
        /// </summary>
        /// <param name="createIfNonExisting">
        /// If <code>true</code> then this method will create a new viewport layer when none exists.
        /// </param> <remarks>
        /// The created layer WILL be thawed when it is created. An existing plot owned viewport layer is unlocked when it is found.
        /// </remarks>
        /// <returns>
        /// Never <code>null</code> if <paramref name="createIfNonExisting"/> was <code>true</code>.
        /// </returns>
        internal LayerTableRecord GetViewportLayer([MarshalAs(UnmanagedType.U1)] bool createIfNonExisting) {
            LayerTableRecord ltrData = null;
            long type = 0, ptrLong = 0;
            using (PltDocumentLocker ltk = new PltDocumentLocker(acadDocument, /*dirty*/false)) {
                var tm = acadDocument.TransactionManager;
                using (TransactionHandle usrTransaction = new TransactionHandle()) {
                    if (null == tm.TopTransaction) {
                        // Graphics flushing is enabled only when this method owns the transaction,
                        // and graphics are flushed below only after that transaction commits.
                        tm.EnableGraphicsFlush(true);
                        usrTransaction.reset(tm.StartTransaction());
                    }

                    ObjectId ltId = acadDocument.Database.LayerTableId;
                    LayerTable lt = (LayerTable)tm.GetObject(ltId, OpenMode.ForRead);
                    foreach (ObjectId objId in lt) {
                        ObjectId ltrDataId = objId;
                        // Each layer is opened for write so that a matching locked layer can be
                        // unlocked without opening it again.
                        LayerTableRecord candidate = (LayerTableRecord)tm.GetObject(objId, OpenMode.ForWrite);
                        PltXDataReader dict = new PltXDataReader(candidate);
                        if (!dict.IsTbPlot) {
                            continue;
                        }

                        // A layer matches only if its stored handle equals its own handle, so a
                        // layer that merely carries copied plot XData with another handle is
                        // skipped.
                        if (!(dict.TryGetLong("ADSK_TOPOBASE_PLOT_LAYER", ref ptrLong) && ptrLong == ltrDataId.Handle.Value)) {
                            continue;
                        }

                        // Type 1 marks the viewport layer, as opposed to other plot-owned layers.
                        if (!(dict.TryGetLong("ADSK_TOPOBASE_PLOT_LAYER_TYPE", ref type) && type == 1L)) {
                            continue;
                        }

                        if (candidate.IsLocked) {
                            candidate.IsLocked = false;
                        }

                        /* Layer is stored in ltrData */
                        ltrData = candidate;
                        break;
                    }

                    if (null == ltrData && createIfNonExisting) {
                        LayerTable lt2 = (LayerTable)tm.GetObject(ltId, OpenMode.ForWrite);

                        // The result of this lookup is discarded; only the base name below is
                        // used.
                        PltResources.Instance.GetString("string_plotViewportsLayerNameIndex");
                        String resBase = PltResources.Instance.GetString("string_plotViewportsLayerName");
                        String resStr = resBase;
                        int suffix = 0;
                        // A numeric suffix is appended until the name is free, so if the base name
                        // and base name plus 1 already exist, the new layer gets base name plus 2.
                        while (lt2.Has(resStr)) {
                            suffix++;
                            resStr = resBase + suffix;
                        }

                        ltrData = new LayerTableRecord();
                        ltrData.Name = resStr;
                        lt2.Add(ltrData);

                        // The record must be added to the transaction before its ObjectId and
                        // handle are valid, so the XData written below needs this step first.
                        tm.AddNewlyCreatedDBObject(ltrData, true);
                        ltrData.IsFrozen = false;

                        ObjectId addedId = ltrData.ObjectId;

                        PltXDataWriter dict = new PltXDataWriter(ltrData);
                        // The layer stores its own handle, which is the self-check that lookups
                        // above compare against.
                        dict.AddValue("ADSK_TOPOBASE_PLOT_LAYER", addedId.Handle.Value);
                        dict.AddValue("ADSK_TOPOBASE_PLOT_LAYER_TYPE", 1L);
                        dict.WriteXDataStack();
                    }

                    if (null != usrTransaction.GetHandle()) {
                        usrTransaction.op_MemberSelection().Commit();
                        tm.FlushGraphics();
                    }
                }
            }

            return ltrData;
        }

        /// <summary>
        /// Deletes the maps that belong to our plot executor.
        /// </summary>
        internal void DeletePlotOwnedMaps() {
            DeletePlotOwnedMaps((ICollection<AcMapMap>)null);
        }

        /// <summary>
        /// Deletes the blocks that are owned by our plot executor.
        /// </summary>
        /// <param name="toDelete">
        /// An optional collection of BlockTableRecord objects which are to be deleted. When this parameter
        /// is null, the default behavior is to delete ALL blocks that belong to our plot executor.
        /// </param>
        internal void DeletePlotOwnedBlocks(ICollection<BlockTableRecord> toDelete) {
            using (PltDocumentLocker ltk = new PltDocumentLocker(acadDocument, /*dirty*/false)) {
                var tm = acadDocument.TransactionManager;

                using (TransactionHandle usrTransaction = new TransactionHandle()) {
                    if (null == tm.TopTransaction) {
                        usrTransaction.reset(tm.StartTransaction());
                    }

                    // This is captured before toDelete is replaced, so null means delete every
                    // plot-owned block.
                    Boolean removeAll = (null == toDelete);
                    IDictionary<BlockTableRecord, ICollection<BlockReference>> didToBrefs = GetPlotOwnedBlockReferences();
                    if (removeAll) {
                        // The dictionary keys are used directly, so in this case every block
                        // record has a reference list in didToBrefs.
                        toDelete = didToBrefs.Keys;
                    }

                    foreach (BlockTableRecord btr in toDelete) {
                        ICollection<BlockReference> brList;
                        // A passed block record with no known references, or none in the
                        // dictionary, is still erased below.
                        if (didToBrefs.TryGetValue(btr, out brList) && brList.Count > 0) {
                            foreach (BlockReference blockRef in brList) {
                                ObjectId brBtrId = blockRef.BlockTableRecord;
                                // The owning block record is opened for write before each
                                // reference is erased from it.
                                tm.GetObject(brBtrId, OpenMode.ForWrite);
                                ObjectId blockRefId = blockRef.ObjectId;
                                tm.GetObject(blockRefId, OpenMode.ForWrite);
                                blockRef.Erase();
                            }
                        }

                        /* Now delete the Block table record */
                        ObjectId dBoId = acadDocument.Database.BlockTableId;
                        // The block table is upgraded to write so that its records can be erased.
                        tm.GetObject(dBoId, OpenMode.ForWrite);
                        btr.Erase();
                    }

                    if (null != usrTransaction.GetHandle()) {
                        usrTransaction.op_MemberSelection().Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes all the blocks that belong to our plot executor
        /// </summary>
        internal void DeletePlotOwnedBlocks() {
            DeletePlotOwnedBlocks(null);
        }

        /// <summary>
        /// Deletes the given plot owned layers that are not in use; all plot owned layers are considered when <paramref name="toDelete"/> is null.
        /// </summary>
        internal void DeletePlotOwnedLayers(ICollection<LayerTableRecord> toDelete) {
            using (PltDocumentLocker ltk = new PltDocumentLocker(acadDocument, /*dirty*/false)) {
                using (TransactionHandle usrTransaction = new TransactionHandle()) {
                    var tm = acadDocument.TransactionManager;
                    tm.EnableGraphicsFlush(true);

                    if (null == tm.TopTransaction) {
                        usrTransaction.reset(tm.StartTransaction());
                    }

                    if (null == toDelete) {
                        // The candidates come from GetPlotOwnedLayers, which is not shown, and are
                        // still filtered below by usage and plot mark.
                        toDelete = GetPlotOwnedLayers();
                    }

                    /* compute the usage of all layers */
                    ObjectId ltOid = acadDocument.Database.LayerTableId;
                    LayerTable lt = (LayerTable)tm.GetObject(ltOid, OpenMode.ForWrite,/*open*/false,/*propup*/false);
                    // Usage data must be generated before IsUsed is read; otherwise IsUsed does
                    // not reflect the current drawing.
                    lt.GenerateUsageData();

                    foreach (LayerTableRecord ltr in toDelete) {
                        // Layers from the caller may be open for read only, and Erase needs write
                        // access.
                        if (false == ltr.IsWriteEnabled) {
                            ObjectId ltrId = ltr.ObjectId;
                            tm.GetObject(ltrId, OpenMode.ForWrite,/*open*/false,/*propup*/false);
                        }

                        if (ltr.IsUsed) {
                            continue;
                        }

                        PltXDataReader xdReader = new PltXDataReader(ltr);
                        // A caller-supplied layer without the plot mark is never erased, even if
                        // it is unused.
                        if (!xdReader.IsTbPlot) {
                            continue;
                        }

                        ltr.Erase();
                    }

                    if (null != usrTransaction.GetHandle()) {
                        usrTransaction.op_MemberSelection().Commit();
                        // Once committed, the owned transaction is disposed here and released, so
                        // the handle does not dispose it a second time.
                        usrTransaction.GetHandle().Dispose();
                        usrTransaction.release();
                    }

                    // Graphics are flushed here even when the caller owns the transaction.
                    tm.FlushGraphics();
                }
            }
        }

        /// <summary>
        /// Call with no arguments to delete ALL plot owned layers
        /// </summary>
        internal void DeletePlotOwnedLayers() {
            DeletePlotOwnedLayers(null);
        }
        #endregion
    }
}
