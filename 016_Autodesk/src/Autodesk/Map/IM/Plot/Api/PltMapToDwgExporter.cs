using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Map.IM.Plot.Api
{
	public partial class PltMapToDwgExporter
  {
		protected Document doc;

		public PltMapToDwgExporter(Document doc)
		{
			if (null == doc)
			{
				throw new ArgumentNullException("doc");
			}
			this.doc = doc;
		}

		/// <summary>
		/// Writes the drawing's map to a drawing file: copies of the entities that show the features of the
		/// current map's layers (when exporting with MapToAcad; otherwise the drawing's own model space
		/// entities) are put on the target layer (made in the file), or on layers named after the map's
		/// layers when no target layer is given.
		/// </summary>
		public ExportResult ExportDatabase(string exportedFileUri, string targetLayerName, bool useMapToAcad)
		{
			if (string.IsNullOrEmpty(exportedFileUri))
			{
				throw new ArgumentException("Parameter must neither be null nor an empty string", "exportedFileUri");
			}

			int exported = 0;
			using (PltDocumentLocker docLock = new PltDocumentLocker(doc, false, false))
			using (Database target = new Database(true, true))
			{
				Database source = doc.Database;
				using (Transaction sourceTransaction = source.TransactionManager.StartTransaction())
				using (Transaction targetTransaction = target.TransactionManager.StartTransaction())
				{
					BlockTableRecord modelSpace = (BlockTableRecord)targetTransaction.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(target), OpenMode.ForWrite);
					ObjectId targetLayerId = string.IsNullOrEmpty(targetLayerName) ? ObjectId.Null : PltApiUtils.CreateAutoCadLayer(target, targetLayerName, false, false, ref layerRecord);

					if (useMapToAcad)
					{
						Autodesk.Gis.Map.Platform.AcMapMap map = Autodesk.Gis.Map.Platform.AcMapMapManagementService.GetInstance(source).CurrentMap;
						foreach (OSGeo.MapGuide.MgLayerBase layer in map.GetLayers())
						{
							Autodesk.Gis.Map.Platform.AcMapLayer acMapLayer = layer as Autodesk.Gis.Map.Platform.AcMapLayer;
							if (null == acMapLayer)
							{
								continue;
							}
							ObjectId layerId = targetLayerId.IsNull ? LayerFor(target, layer.Name) : targetLayerId;
							foreach (ObjectId entityId in acMapLayer.FeatureEntities.Values)
							{
								exported += Export(sourceTransaction, entityId, modelSpace, layerId);
							}
						}
					}
					else
					{
						BlockTableRecord sourceSpace = (BlockTableRecord)sourceTransaction.GetObject(SymbolUtilityServices.GetBlockModelSpaceId(source), OpenMode.ForRead);
						foreach (ObjectId entityId in sourceSpace)
						{
							exported += Export(sourceTransaction, entityId, modelSpace, targetLayerId.IsNull ? target.LayerZero : targetLayerId);
						}
					}
					targetTransaction.Commit();
					sourceTransaction.Commit();
				}
				target.SaveAs(exportedFileUri, DwgVersion.Current);
			}
			return (0 == exported) ? ExportResult.NothingExported : ExportResult.Exported;
		}

		private LayerTableRecord layerRecord;

		/// <summary>The layer of the name in the drawing, made when missing.</summary>
		private ObjectId LayerFor(Database target, string layerName)
		{
			string name = PltApiUtils.IsSymbolNameValid(layerName) ? layerName : "0";
			LayerTableRecord existing = PltApiUtils.GetAutoCadLayer(target, name);
			return (null != existing) ? existing.ObjectId : PltApiUtils.CreateAutoCadLayer(target, name, false, false, ref layerRecord);
		}

		/// <summary>Copies a drawn entity (not erased) to the model space on the layer; 1 when copied.</summary>
		private static int Export(Transaction sourceTransaction, ObjectId entityId, BlockTableRecord modelSpace, ObjectId layerId)
		{
			Entity entity = sourceTransaction.GetObject(entityId, OpenMode.ForRead, true) as Entity;
			if (null == entity || entity.IsErased)
			{
				return 0;
			}
			Entity copy = (Entity)entity.Clone();
			copy.LayerId = layerId;
			modelSpace.AppendEntity(copy);
			return 1;
		}

		public ExportResult ExportDatabase(string exportedFileUri, bool useMapToAcad)
		{
			// Exporting with no second argument passes null to the three-argument overload.
			return ExportDatabase(exportedFileUri, null, useMapToAcad);
		}
	}
}
