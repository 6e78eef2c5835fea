/*
 * Prepares a drawing database exported from a plot map so that it can be merged into a target
 * AutoCAD document without name clashes. InspectDatabase runs a transaction on the exported
 * database. Inside it, entities on layer 0, on Defpoints or with a null layer are moved onto
 * replacement layers whose names carry the map's FID. Layers that are left unused are then purged.
 * The surviving layers and blocks are renamed to names that are unique in the target document's
 * database. The constructor requires that database to have a top transaction, and the renaming
 * steps check for it again before they run.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.Plot.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Autodesk.Map.IM.Plot.Api
{
	internal class PltExportDwgInspector
	{
		/// <summary>
		/// Its database is the naming reference: every new layer and block name is made unique
		/// against it, not against the exported database.
		/// </summary>
		private Autodesk.AutoCAD.ApplicationServices.Document targetDocument;

		private string targetLayerName;

		private IPlotMap exportedMap;

		/// <summary>
		/// The map's FID is read once in the constructor and formatted into every generated layer
		/// and block name.
		/// </summary>
		private long exportedMapFid;

		/// <summary>
		/// When this is null, MapLayerNames returns an empty dictionary instead of filtering.
		/// </summary>
		private IDictionary<string, ObjectId> sourceLayerMapping;

		public PltExportDwgInspector(Autodesk.AutoCAD.ApplicationServices.Document targetDocument, string targetLayerName, IPlotMap exportedMap)
		{
			if (null == targetDocument)
			{
				throw new ArgumentNullException("targetDocument");
			}
			if ((object)targetLayerName == null)
			{
				throw new ArgumentNullException("targetLayerName");
			}
			if (targetLayerName.Length == 0)
			{
				throw new ArgumentException("Parameter value must not be an empty string", "targetLayerName");
			}
			if (null == exportedMap)
			{
				throw new ArgumentNullException("exportedMap");
			}
			// The check is on the target document, not on the exported database; RenameLayers and
			// RenameBlocks later throw InvalidOperationException if this transaction is gone.
			if (null == targetDocument.Database.TransactionManager.TopTransaction)
			{
				throw new ArgumentException("The AutoCAD document's database must have a top transaction running", "acadDocumentArg");
			}
			this.targetDocument = targetDocument;
			this.targetLayerName = targetLayerName;
			this.exportedMap = exportedMap;
			this.exportedMapFid = ((IPlotEntity)this.exportedMap).Feature.FID;
		}

		/// <summary>
		/// Returns false only for a null database and true in all other cases, including when the
		/// target layer is absent. The marshalling attribute makes the result a one-byte boolean
		/// for unmanaged callers.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool InspectDatabase(Autodesk.AutoCAD.DatabaseServices.Database exportedDatabase)
		{
			if (null == exportedDatabase)
			{
				return false;
			}
			TransactionManager transactionManager = exportedDatabase.TransactionManager;
			using (Transaction transaction = transactionManager.StartTransaction())
			{
				LayerTable layerTable = (LayerTable)transactionManager.GetObject(exportedDatabase.LayerTableId, OpenMode.ForWrite);
				if (!layerTable.Has(this.targetLayerName))
				{
					// This returns before Commit, so the using block disposes the transaction and
					// the database is left as it was.
					return true;
				}
				// Erased records are opened too, so a target layer that was erased can be restored
				// just below.
				LayerTableRecord targetLayer = (LayerTableRecord)transactionManager.GetObject(layerTable[this.targetLayerName], OpenMode.ForWrite, true, false);
				if (targetLayer.IsErased)
				{
					// Erase(false) un-erases the record.
					targetLayer.Erase(false);
				}
				// Entities on a locked layer cannot be opened for write, and the tidy passes below
				// open every entity ForWrite.
				if (targetLayer.IsLocked)
				{
					targetLayer.IsLocked = false;
				}
				// These start as null and are passed by ref through both tidy passes, so each
				// replacement layer is created at most once per database, and only when some
				// entity needs it.
				LayerTableRecord newLayerZero = null;
				LayerTableRecord newLayerDefPoints = null;
				LayerTableRecord newLayerUnknown = null;
				string targetAcadLayerName = this.targetLayerName;
				// Block definitions are tidied first and model space second; the replacement
				// layers created during the first pass are reused in the second.
				this.TidyBlockEntityAcadLayers(exportedDatabase, targetAcadLayerName, ref newLayerZero, ref newLayerDefPoints, ref newLayerUnknown);
				this.TidyEntityAcadLayers(exportedDatabase, targetAcadLayerName, ref newLayerZero, ref newLayerDefPoints, ref newLayerUnknown);
				// The table is fetched again because the tidy passes may have added layers to it.
				layerTable = (LayerTable)transactionManager.GetObject(exportedDatabase.LayerTableId, OpenMode.ForWrite);
				// IsUsed is only meaningful after usage data has been generated, so this must come
				// before the purge loop.
				layerTable.GenerateUsageData();
				using (SymbolTableEnumerator enumerator = layerTable.GetEnumerator())
				{
					while (enumerator.MoveNext())
					{
						ObjectId current = enumerator.Current;
						// Layer 0 is skipped, because it can never be erased.
						if (!(exportedDatabase.LayerZero == current))
						{
							LayerTableRecord layerRecord = (LayerTableRecord)transactionManager.GetObject(current, OpenMode.ForWrite, true, true);
							// Only layers that are live, unreferenced and not externally dependent
							// are purged.
							if (layerRecord.IsErased || layerRecord.IsUsed || layerRecord.IsDependent)
							{
								continue;
							}
							layerRecord.Erase(true);
						}
					}
				}
				// Renaming runs after the purge, so only surviving layers receive new names.
				this.RenameLayers(exportedDatabase, newLayerZero, newLayerDefPoints, newLayerUnknown);
				this.RenameBlocks(exportedDatabase);
				if (null != transaction)
				{
					transaction.Commit();
				}
			}
			return true;
		}

		/// <summary>
		/// Returns the target database's layers whose names are keys of sourceLayerMapping, mapped
		/// to their ObjectIds in the target database.
		/// </summary>
		public IDictionary<string, ObjectId> MapLayerNames(Autodesk.AutoCAD.DatabaseServices.Database targetDatabase)
		{
			if (null == targetDatabase)
			{
				throw new ArgumentNullException("targetDatabase");
			}
			if (null == this.sourceLayerMapping)
			{
				return new Dictionary<string, ObjectId>();
			}
			IDictionary<string, ObjectId> autoCadLayerNames = PltApiUtils.GetAutoCadLayerNames(targetDatabase, false, false, false);
			// The result's keys compare ordinally; the lookup in sourceLayerMapping uses whatever
			// comparer that dictionary was built with.
			IDictionary<string, ObjectId> strs = new Dictionary<string, ObjectId>(StringComparer.Ordinal);
			foreach (KeyValuePair<string, ObjectId> autoCadLayerName in autoCadLayerNames)
			{
				string key = autoCadLayerName.Key;
				if (!this.sourceLayerMapping.ContainsKey(key))
				{
					continue;
				}
				ObjectId value = autoCadLayerName.Value;
				strs.Add(key, value);
			}
			return strs;
		}

		/// <summary>
		/// Flattens a block reference into plain entities. Nested block references are exploded
		/// recursively, so the returned set holds no BlockReference; non-entity objects produced by
		/// Explode are dropped.
		/// </summary>
		private Autodesk.Map.IM.Collections.Generic.HashSet<Autodesk.AutoCAD.DatabaseServices.Entity> Explode(TransactionManager dbTransactionManager, BlockReference blockReference)
		{
			Autodesk.Map.IM.Collections.Generic.HashSet<Autodesk.AutoCAD.DatabaseServices.Entity> entities = new Autodesk.Map.IM.Collections.Generic.HashSet<Autodesk.AutoCAD.DatabaseServices.Entity>();
			DBObjectCollection dBObjectCollection = new DBObjectCollection();
			blockReference.Explode(dBObjectCollection);
			using (var explodedObjects = DisposableCollectionFactory<DBObject>.Create(dBObjectCollection, new List<DBObject>(), false))
			{
				foreach (DBObject dBObject in dBObjectCollection)
				{
					Autodesk.AutoCAD.DatabaseServices.Entity entity = dBObject as Autodesk.AutoCAD.DatabaseServices.Entity;
					if (null == entity)
					{
						continue;
					}
					BlockReference nestedBlockReference = entity as BlockReference;
					if (null == nestedBlockReference)
					{
						entities.Put(entity);
					}
					else
					{
						// The recursion stops at references that explode into non-block entities
						// only.
						foreach (Autodesk.AutoCAD.DatabaseServices.Entity explodedEntity in this.Explode(dbTransactionManager, nestedBlockReference))
						{
							entities.Put(explodedEntity);
						}
					}
				}
				((ICollection<DBObject>)explodedObjects).Clear();
			}
			return entities;
		}

		/// <summary>
		/// Runs the same two passes, in the same order, as InspectDatabase does directly.
		/// </summary>
		private void TidyAcadLayers(Autodesk.AutoCAD.DatabaseServices.Database exportDatabase, string targetAcadLayerName, ref LayerTableRecord newLayerZero, ref LayerTableRecord newLayerDefPoints, ref LayerTableRecord newLayerUnknown)
		{
			this.TidyBlockEntityAcadLayers(exportDatabase, targetAcadLayerName, ref newLayerZero, ref newLayerDefPoints, ref newLayerUnknown);
			this.TidyEntityAcadLayers(exportDatabase, targetAcadLayerName, ref newLayerZero, ref newLayerDefPoints, ref newLayerUnknown);
		}

		private void TidyBlockEntityAcadLayers(Autodesk.AutoCAD.DatabaseServices.Database exportDatabase, string targetAcadLayerName, ref LayerTableRecord newLayerZero, ref LayerTableRecord newLayerDefPoints, ref LayerTableRecord newLayerUnknown)
		{
			foreach (BlockTableRecord block in PltApiUtils.GetAllBlocks(exportDatabase))
			{
				this.TidyLayerTableRecordAcadLayers(block, targetAcadLayerName, ref newLayerZero, ref newLayerDefPoints, ref newLayerUnknown);
			}
		}

		private void TidyEntityAcadLayers(Autodesk.AutoCAD.DatabaseServices.Database exportDatabase, string targetAcadLayerName, ref LayerTableRecord newLayerZero, ref LayerTableRecord newLayerDefPoints, ref LayerTableRecord newLayerUnknown)
		{
			TransactionManager transactionManager = exportDatabase.TransactionManager;
			ObjectId blockTableId = exportDatabase.BlockTableId;
			transactionManager.GetObject(blockTableId, OpenMode.ForRead);
			ObjectId blockModelSpaceId = SymbolUtilityServices.GetBlockModelSpaceId(exportDatabase);
			// Model space is opened ForWrite, erased records included, and its entities are
			// re-layered the same way as those in block definitions.
			BlockTableRecord modelSpace = (BlockTableRecord)transactionManager.GetObject(blockModelSpaceId, OpenMode.ForWrite, true, true);
			this.TidyLayerTableRecordAcadLayers(modelSpace, targetAcadLayerName, ref newLayerZero, ref newLayerDefPoints, ref newLayerUnknown);
		}

		/// <summary>
		/// Moves each live entity of one block table record off a null layer, layer 0 or Defpoints
		/// onto the matching replacement layer; entities on any other layer are left alone. The
		/// created* locals only receive CreateAutoCadLayer's output; the ref parameters carry a
		/// created layer across calls.
		/// </summary>
		private void TidyLayerTableRecordAcadLayers(BlockTableRecord openBlockTableRecord, string targetAcadLayerName, ref LayerTableRecord newLayerZero, ref LayerTableRecord newLayerDefPoints, ref LayerTableRecord newLayerUnknown)
		{
			LayerTableRecord createdUnknownLayer = null;
			LayerTableRecord createdZeroLayer = null;
			LayerTableRecord createdDefPointsLayer = null;
			Autodesk.AutoCAD.DatabaseServices.Database database = openBlockTableRecord.Database;
			ObjectId layerZeroId = SymbolUtilityServices.GetLayerZeroId(database);
			ObjectId layerDefpointsId = SymbolUtilityServices.GetLayerDefpointsId(database);
			TransactionManager transactionManager = database.TransactionManager;
			using (BlockTableRecordEnumerator enumerator = openBlockTableRecord.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					ObjectId current = enumerator.Current;
					// Objects that are not entities, such as attribute definitions cast to null,
					// and erased entities are skipped.
					Autodesk.AutoCAD.DatabaseServices.Entity entity = transactionManager.GetObject(current, OpenMode.ForWrite, true, true) as Autodesk.AutoCAD.DatabaseServices.Entity;
					if (!(null == entity) && !entity.IsErased)
					{
						ObjectId objectId = new ObjectId();
						ObjectId layerId = entity.LayerId;
						if (layerId.IsNull)
						{
							if (null == newLayerUnknown)
							{
								long mapFid = this.exportedMapFid;
								// The FID is formatted invariantly, so FID 12345 becomes "12345"
								// with no group separators, whatever the current culture.
								string unknownLayerName = string.Format(PltResources.Instance.GetString("string_exportDefaultLayer"), mapFid.ToString(CultureInfo.InvariantCulture));
								PltApiUtils.CreateAutoCadLayer(database, unknownLayerName, false, false, ref createdUnknownLayer);
								newLayerUnknown = createdUnknownLayer;
							}
							objectId = newLayerUnknown.ObjectId;
						}
						else if (layerZeroId == layerId)
						{
							if (null == newLayerZero)
							{
								long mapFid = this.exportedMapFid;
								string zeroLayerName = string.Format(PltResources.Instance.GetString("string_exportZeroLayer"), mapFid.ToString(CultureInfo.InvariantCulture));
								PltApiUtils.CreateAutoCadLayer(database, zeroLayerName, false, false, ref createdZeroLayer);
								newLayerZero = createdZeroLayer;
							}
							objectId = newLayerZero.ObjectId;
						}
						else if (!(layerDefpointsId == layerId))
						{
							// An entity already on an ordinary layer keeps it, so the assignment
							// at the end is reached only after one of the three branches has set
							// objectId.
							continue;
						}
						else
						{
							if (null == newLayerDefPoints)
							{
								long mapFid = this.exportedMapFid;
								string defPointsLayerName = string.Format(PltResources.Instance.GetString("string_exportDefPointsLayer"), mapFid.ToString(CultureInfo.InvariantCulture));
								PltApiUtils.CreateAutoCadLayer(database, defPointsLayerName, false, false, ref createdDefPointsLayer);
								newLayerDefPoints = createdDefPointsLayer;
							}
							objectId = newLayerDefPoints.ObjectId;
						}
						entity.LayerId = objectId;
					}
				}
			}
		}

		/// <summary>
		/// Creates one layer named targetAcadLayerName in the given database and returns it.
		/// </summary>
		private LayerTableRecord CreateLayer(Autodesk.AutoCAD.DatabaseServices.Database exportDatabase, string targetAcadLayerName)
		{
			LayerTableRecord layerTableRecord = null;
			PltApiUtils.CreateAutoCadLayer(exportDatabase, targetAcadLayerName, false, false, ref layerTableRecord);
			return layerTableRecord;
		}

		/// <summary>
		/// Repeats passes over every block until no block still has a live reference outside model
		/// space. In each pass, references placed directly in model space are exploded, their
		/// entities are added on targetLayerId, and the reference is erased. A block with no
		/// remaining references elsewhere is then erased.
		/// </summary>
		private void ExplodeBlockReferences(Autodesk.AutoCAD.DatabaseServices.Database exportDatabase, ObjectId targetLayerId)
		{
			ObjectId blockModelSpaceId = SymbolUtilityServices.GetBlockModelSpaceId(exportDatabase);
			SymbolUtilityServices.GetBlockPaperSpaceId(exportDatabase);
			TransactionManager transactionManager = exportDatabase.TransactionManager;
			bool allBlocksResolved;
			do
			{
				Autodesk.Map.IM.Collections.Generic.HashSet<BlockTableRecord> unreferencedBlocks = new Autodesk.Map.IM.Collections.Generic.HashSet<BlockTableRecord>();
				allBlocksResolved = true;
				foreach (BlockTableRecord block in PltApiUtils.GetAllBlocks(exportDatabase))
				{
					bool hasNestedReferences = false;
					// Only direct references are listed; nested ones are reached in later passes,
					// once their container blocks have been dealt with.
					foreach (ObjectId blockReferenceId in block.GetBlockReferenceIds(true, false))
					{
						BlockReference blockReference = (BlockReference)transactionManager.GetObject(blockReferenceId, OpenMode.ForWrite, true, true);
						if (blockReference.IsErased)
						{
							continue;
						}
						// BlockId is the owner of the reference, so anything not owned by model
						// space, such as a reference inside another block, keeps this block for a
						// later pass.
						if (blockReference.BlockId != blockModelSpaceId)
						{
							hasNestedReferences = true;
						}
						else
						{
							PltApiUtils.AddToDatabase(this.Explode(transactionManager, blockReference), exportDatabase, (Layout)null, targetLayerId);
							blockReference.Erase(true);
						}
					}
					if (!hasNestedReferences)
					{
						// Erasing happens after the enumeration, so the block collection is not
						// changed while GetAllBlocks is being iterated.
						unreferencedBlocks.Put(block);
					}
					else
					{
						allBlocksResolved = false;
					}
				}
				foreach (BlockTableRecord unreferencedBlock in unreferencedBlocks)
				{
					unreferencedBlock.Erase(true);
				}
			}
			while (!allBlocksResolved);
		}

		/// <summary>
		/// Renames each non-dependent layer of the exported database to a name that is free in the
		/// target database. The replacement layers and the target layer keep their base names; all
		/// other layers get the localized prefix format, filled with the FID and the old name.
		/// </summary>
		private void RenameLayers(Autodesk.AutoCAD.DatabaseServices.Database exportDatabase, LayerTableRecord newLayerZero, LayerTableRecord newLayerDefPoints, LayerTableRecord newLayerUnknown)
		{
			LayerTableRecord layerTableRecord;
			string zeroLayerName;
			string uniqueName = null;
			Autodesk.AutoCAD.DatabaseServices.Database database = this.targetDocument.Database;
			TransactionManager transactionManager = database.TransactionManager;
			if (null == transactionManager.TopTransaction)
			{
				throw new InvalidOperationException("The exported drawing can only be inspected, if the target drawing does have a transaction already running");
			}
			if (null == newLayerZero)
			{
				zeroLayerName = string.Empty;
			}
			else
			{
				zeroLayerName = newLayerZero.Name;
			}
			string defPointsLayerName = (null == newLayerDefPoints ? string.Empty : newLayerDefPoints.Name);
			string unknownLayerName = (null == newLayerUnknown ? string.Empty : newLayerUnknown.Name);
			using (IEnumerator<KeyValuePair<string, ObjectId>> enumerator = PltApiUtils.GetAutoCadLayerNames(exportDatabase, false, false, false).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, ObjectId> current = enumerator.Current;
					string layerName = current.Key;
					ObjectId value = current.Value;
					layerTableRecord = (LayerTableRecord)transactionManager.GetObject(value, OpenMode.ForWrite);
					// Layers that depend on an external reference are left with their names.
					if (layerTableRecord.IsDependent)
					{
						continue;
					}
					if (!string.Equals(layerName, zeroLayerName) && !string.Equals(layerName, defPointsLayerName) && !string.Equals(layerName, unknownLayerName) && !string.Equals(layerName, this.targetLayerName))
					{
						// For example, with FID 7 and layer "Roads", the format receives 7 and
						// "Roads"; the exact text depends on the resource string.
						layerName = string.Format(PltResources.Instance.GetString("string_exportLayerPrefix"), this.exportedMapFid, layerName);
					}
					try
					{
						uniqueName = PltApiUtils.GetUniqueLayerName(database, layerName);
					}
					catch (ArgumentException)
					{
						uniqueName = PltApiUtils.GetUniqueLayerName(database, string.Format(PltResources.Instance.GetString("string_exportFallbackLayerName"), this.exportedMapFid));
					}
					layerTableRecord.Name = uniqueName;
				}
			}
		}

		/// <summary>
		/// Gives every block returned by GetAllBlocks a name built from the FID and its old name,
		/// made unique against the target database. If that name is rejected with
		/// ArgumentException, a fallback name built only from the FID is used.
		/// </summary>
		private void RenameBlocks(Autodesk.AutoCAD.DatabaseServices.Database exportedDatabase)
		{
			string uniqueBlockName;
			Autodesk.AutoCAD.DatabaseServices.Database database = this.targetDocument.Database;
			TransactionManager transactionManager = database.TransactionManager;
			if (null == transactionManager.TopTransaction)
			{
				throw new InvalidOperationException("The exported drawing can only be inspected, if the target drawing does have a transaction already running");
			}
			foreach (BlockTableRecord block in PltApiUtils.GetAllBlocks(exportedDatabase))
			{
				string blockName = block.Name;
				uniqueBlockName = string.Format(PltResources.Instance.GetString("string_exportExternalBlockName"), this.exportedMapFid, blockName);
				try
				{
					uniqueBlockName = PltApiUtils.GetUniqueBlockName(database, uniqueBlockName);
				}
				catch (ArgumentException)
				{
					uniqueBlockName = PltApiUtils.GetUniqueBlockName(database, string.Format(PltResources.Instance.GetString("string_exportExternalBlockNameFallback"), this.exportedMapFid));
				}
				block.Name = uniqueBlockName;
			}
		}
	}
}
