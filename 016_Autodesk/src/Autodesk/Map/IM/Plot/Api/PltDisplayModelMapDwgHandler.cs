using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Plot.Data;
using Handles;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using IOPath = System.IO.Path;
using TransactionManager = Autodesk.AutoCAD.ApplicationServices.TransactionManager;

namespace Autodesk.Map.IM.Plot.Api {
	/// <summary>
	/// <see cref="PltDisplayModelMapDwgHandler"/> encapsulates the decomposition of a plot map into an AutoCAD drawing and their
	/// importing as blocks into layout drawings.
	/// </summary>
	internal class PltDisplayModelMapDwgHandler {
		/// <summary>
		/// In order to
		/// <see cref="PltDisplayModelMapDwgHandler"/> (and thus the <see cref="PltDection"/> encapsulated by it's outer class) knows
		/// whether it  has to use the map2acad transform, i.e. can simply use the DWG as it is comming from the layout extractor.
		/// or whether it must use the delivered forward transform and apply geometry and textual data translation, i.e. temporarily rewrite
		/// everything back before finally commiting the data and erasing the decomposition.
		/// </summary>
		private bool useMapToAcad;

		/// <summary>
		/// In order to tag the layers appended to the AutoCAD drawing by the block import with XData, they are registered
		/// by the ObjectAppended event handler.
		/// </summary>
		private HashSet<LayerTableRecord> appendedLayers;

		private HashSet<BlockTableRecord> appendedBlockRecords;

		/// <summary>
		/// Returns the unique undordered name of a temporary DWG file (named by a GUID).
		/// </summary>
		/// <returns>The fully qualified filename of the free GUID-named DWG file.</returns>
		/// <exception cref="PlotApiException">A <see cref="TemporaryFileAccessException"/> if the user has no associated write permission</exception>
		private string GetTempDwgFilename() {
			// Counts name attempts; after 100 GUID names that all exist, the loop ends and the
			// method throws.
			int i = 0;
			try {
				const string strTemp_ = "\\";
				string strPath = Path.GetTempPath();
				do {
					// Basis for the unique identification is Guid.NewGuid. 
					// A path string is returned that contains the name of a file that does not exist on disk.
					Guid guid = Guid.NewGuid();
					string strGuid = guid.ToString() + ".dwg";
					FileInfo fiPath = new FileInfo(strPath + strTemp_ + strGuid);
					// Only the name is checked and returned; no file is created here.
					if (!fiPath.Exists) {
						return fiPath.FullName;
					}
					i++;
				} while (i < 100);
			}
			catch (SecurityException seEx) {
				throw new TemporaryFileAccessException(seEx);
			}
			catch (ArgumentException) {
				throw new TemporaryFileAccessException();
			}
			catch (UnauthorizedAccessException uaEx) {
				throw new TemporaryFileAccessException(uaEx);
			}
			catch (NotSupportedException) {
				throw new TemporaryFileAccessException();
			}
			catch (IOException ioEx) {
				throw new TemporaryFileAccessException(ioEx);
			}
			// Reached only when all 100 generated names already existed on disk.
			throw new TemporaryFileAccessException();
		}

		/// <summary>
		/// Handles the ObjectAppended event of a foreign AutoCAD document (databae) in order to record
		/// inserted layers and blocks for later modification purposes.
		/// </summary>
		/// <param name="sender">The sending database.
		///	<para>Type: <see cref="Autodesk.AutoCAD.DatabaseServices.Database"/></para></param>
		/// <param name="eventArgs">The event parameters.
		///	<para>Type: <see cref="Autodesk.AutoCAD.DatabaseServices.ObjectEventArgs"/></para></param>
		private void HandleObjectAppended(object sender, ObjectEventArgs eventArgs) {
			DBObject DBObj = eventArgs.DBObject;
			LayerTableRecord ltr;

			// Only layer and block table records are recorded; every other appended object is ignored.
			if (null != (ltr = DBObj as LayerTableRecord)) {
				this.appendedLayers.Put(ltr);
			}
			BlockTableRecord btr;
			if (null != (btr = DBObj as BlockTableRecord)) {
				this.appendedBlockRecords.Put(btr);
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PltDisplayModelMapDwgHandler"/> class.
		/// </summary>
		/// <param name="useMapToAcad">if set to <c>true</c> the simple <see cref="IPlotEntity.MapToAcadUndoable"/> transformation method is used.</param>
		internal PltDisplayModelMapDwgHandler(
			[MarshalAs(UnmanagedType.U1)] bool useMapToAcad) {
			this.useMapToAcad = useMapToAcad;
		}
		/// <summary>
		/// Exports the display model map into a new temporary drawing file: the map is drawn into a new
		/// (temporary) drawing, whose map is then exported to the file with its entities on the given layer.
		/// Returns the file name; the caller deletes the file.
		/// </summary>
		public string ExportToDwg(Autodesk.Map.IM.Display.DisplayModelManagement.IDisplayModelMap displayModelMap, string exportAcadLayerName) {
			if (null == displayModelMap) {
				throw new ArgumentNullException("displayModelMap");
			}
			string dwgFilename = GetTempDwgFilename();
			Document callingDoc = Application.DocumentManager.MdiActiveDocument;
			Document exportDoc = Application.DocumentManager.Add(string.Empty);
			Autodesk.Map.IM.Display.GraphicsGeneration.IGraphicsGenerator gg = Autodesk.Map.IM.Display.GraphicsGeneration.GraphicsGeneratorFactory.Instance;
			bool zoomAfterDraw = gg.ZoomAfterDraw;
			try {
				// The temporary drawing is not shown, so it is not zoomed to its content.
				gg.ZoomAfterDraw = false;
				gg.DrawMapToDwg(displayModelMap, exportDoc);
				new PltMapToDwgExporter(exportDoc).ExportDatabase(dwgFilename, exportAcadLayerName, this.useMapToAcad);
			}
			catch (Autodesk.AutoCAD.Runtime.Exception) {
				throw new PlotMapDwgExportException(displayModelMap);
			}
			finally {
				gg.ZoomAfterDraw = zoomAfterDraw;
				exportDoc.CloseAndDiscard();
				if (null != callingDoc && Application.DocumentManager.MdiActiveDocument != callingDoc) {
					Application.DocumentManager.MdiActiveDocument = callingDoc;
				}
			}
			return dwgFilename;
		}


		/// <summary>
		/// Imports the DWG as a <see cref="BlockTableRecord"/> into a passed document.
		/// </summary>
		/// <param name="e">Return value on success.
		/// <para>Type: <see cref="PltDisplayModelMapBlockDescriptor"/>.</para></param>
		/// <param name="plotMap">The plot map.
		/// <para>Type: <see cref="IPlotMap"/> </para></param>
		/// <param name="dwgFilename">The DWG filename.
		/// <para>Type: <see cref="string"/> </para></param>
		/// <param name="exportAcadLayerName">This parameter is only used for the layer recursive processing case. It denotes the corresponding
		/// AutoCAD layer name of the passed exportLayer.
		/// <para>Type: <see cref="string"/> </para></param>
		/// <param name="targetDocument">The target document.
		/// <para>Type: <see cref="Document"/> </para></param>
		/// <param name="blockLengthUnit">The measuring unit of length of the block; it must denote a valid length unit.
		/// <para>Type: <see cref="Autodesk.Map.IM.Data.UnitSupport.MeasuringUnitType.Length"/></para></param>
		public void ImportAsBlock(ref PltDisplayModelMapBlockDescriptor e,
			IPlotMap plotMap, string dwgFilename, string exportAcadLayerName,
			Document targetDocument, MeasuringUnit blockLengthUnit) {
			if (null == plotMap) {
				throw new ArgumentNullException("plotMap");
			}
			if (null == targetDocument) {
				throw new ArgumentNullException("targetDocument");
			}
			if (null == dwgFilename) {
				throw new ArgumentNullException("dwgFilename");
			}
			if (string.IsNullOrEmpty(dwgFilename)) {
				throw new ArgumentException("Parmeter must not be an empty string", "dwgFilename");
			}
			// None is rejected first so UnitDef is looked up only for a real unit; any non-length
			// unit is refused too.
			if ((MeasuringUnit.None == blockLengthUnit) || (MeasuringUnitType.Length != UnitDefinitions.UnitDef(blockLengthUnit).UnitType)) {
				throw new ArgumentException(String.Format("The parameter doesn't denote a valid length unit - '{0}' has been passed", Enum.GetName(typeof(MeasuringUnit), blockLengthUnit)), "blockLengthUnit");
			}

			long mapFid = plotMap.Feature.FID;
			// The FID is formatted with the invariant culture so the block name does not vary with
			// the user's locale.
			string blockName = string.Format(PltResources.Instance.GetString("string_exportBlockName"), mapFid.ToString(CultureInfo.InvariantCulture));
			using (TransactionHandle ta = new TransactionHandle()) {
				// The target must be the active document before it is locked and its transaction
				// started.
				if (Application.DocumentManager.MdiActiveDocument != targetDocument) {
					Application.DocumentManager.MdiActiveDocument = targetDocument;
				}
				using (PltDocumentLocker dl = new PltDocumentLocker(targetDocument, false, false)) {
					// checkstyle: stop JavaNCSS check
					TransactionManager tm = targetDocument.TransactionManager;
					// The handle owns the transaction; if the method leaves before Commit,
					// disposing the handle ends it uncommitted.
					ta.reset(tm.StartTransaction());
					PltDwgBlockImporter bi = new PltDwgBlockImporter(dwgFilename);
					ObjectEventHandler eventHandler = new ObjectEventHandler(this.HandleObjectAppended);
					// checkstyle: resume JavaNCSS check
					ObjectId blockId = new ObjectId();
					Database tdb = targetDocument.Database;
					HashSet<LayerTableRecord> layers = null;
					HashSet<BlockTableRecord> blockRecords = null;
					try {
						this.appendedLayers = new HashSet<LayerTableRecord>();
						this.appendedBlockRecords = new HashSet<BlockTableRecord>();
						// Subscribed only while the DWG is inserted, so only layers and blocks brought
						// in by this import are recorded.
						tdb.ObjectAppended += eventHandler;

						PltExportDwgInspector iDb = new PltExportDwgInspector(targetDocument, exportAcadLayerName, plotMap);
						BlockInsertingHandler bih = new BlockInsertingHandler(iDb.InspectDatabase);
						blockId = bi.InsertDwgAsBlock(blockName, true, tdb,
							bih);
						// Copied to locals because the finally block clears the fields.
						layers = this.appendedLayers;
						blockRecords = this.appendedBlockRecords;
					} finally {
						// Detaching in finally keeps the handler from staying subscribed after a
						// failed insert. Once the fields are cleared, the handler must not run
						// again.
						tdb.ObjectAppended -= eventHandler;
						this.appendedLayers = null;
						this.appendedBlockRecords = null;
					}

					ObjectId btrId = tdb.BlockTableId;
					tm.GetObject(btrId, OpenMode.ForRead);

					BlockTableRecord btr = (BlockTableRecord)tm.GetObject(blockId, OpenMode.ForWrite);
					// With undefined units the block is not rescaled by the unit conversion
					// applied when it is inserted.
					btr.Units = UnitsValue.Undefined;

					PltXDataWriter btrXDW = new PltXDataWriter(btr);
					btrXDW.AddValue("JALRANIX_TOPOBASE_PLOT_BLOCK", blockId);
					btrXDW.AddValue("JALRANIX_TOPOBASE_PLOT_BLOCK_TYPE", 1L);
					btrXDW.AddValue("JALRANIX_TOPOBASE_PLOT_BLOCK_MAP_FID", mapFid);
					btrXDW.WriteXDataStack();

					// Explicitly enumerate the appended layers and write the topobase XData record
					ObjectIdCollection layerIds = new ObjectIdCollection();
					foreach (LayerTableRecord ltr_ in layers) {
						ObjectId lid = ltr_.ObjectId;
						// The layer must be open for write in this transaction before its XData is
						// written.
						tm.GetObject(lid, OpenMode.ForWrite);
						PltXDataWriter ltrXDW = new PltXDataWriter(ltr_);
						ltrXDW.AddValue("JALRANIX_TOPOBASE_PLOT_LAYER", lid.Handle.Value);
						ltrXDW.AddValue("JALRANIX_TOPOBASE_PLOT_LAYER_TYPE", 4L);
						// Each layer gets the same map FID as the block, so later steps can match
						// layers to their map block.
						ltrXDW.AddValue("JALRANIX_TOPOBASE_PLOT_LAYER_MAP_FID", plotMap.Feature.FID);
						ltrXDW.WriteXDataStack();
						layerIds.Add(lid);
					}

					ObjectId id;
					id = SymbolUtilityServices.GetBlockModelSpaceId(tdb);
					ObjectId id2;
					id2 = SymbolUtilityServices.GetBlockPaperSpaceId(tdb);

					foreach (BlockTableRecord btr_ in blockRecords) {
						ObjectId oid = btr_.ObjectId;
						// Model space, paper space and the imported block itself (tagged above) are not tagged as its nested blocks.
						if ((oid == id) || (oid == id2) || (oid == blockId)) {
							continue;
						}
						// Erased records are opened too, so the erased check below can skip them
						// instead of failing to open.
						ta.op_MemberSelection().GetObject(oid, OpenMode.ForWrite, true, true);
						if (!btr_.IsErased && !btr_.IsLayout) {
							PltXDataWriter btrXDWRef = new PltXDataWriter(btr_);
							btrXDWRef.AddValue("JALRANIX_TOPOBASE_PLOT_BLOCK", oid);
							btrXDWRef.AddValue("JALRANIX_TOPOBASE_PLOT_BLOCK_TYPE", 2L);
							btrXDWRef.WriteXDataStack();
						}
					}

					// Commit comes only after all tagging, so an exception before this point
					// leaves none of the changes committed.
					ta.op_MemberSelection().Commit();

					// The ref descriptor is assigned only on success; on an exception the caller's
					// value is left unchanged.
					e = new PltDisplayModelMapBlockDescriptor(blockId, layerIds);
				}
			}
		}
	}
}
