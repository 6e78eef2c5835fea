// Stand-in for the CAD host's drawing database: its objects in memory under ids and handles, its block table, and named binary records (with the block names) written to and read from a plain file on save and open; the layers, blocks and entities of a drawing written in this session are kept in memory and read back with its file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Runtime;

// The map platform's embedded-file stand-ins keep their data in the drawing's records.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Stubs.MapPlatform")]

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Database : DisposableWrapper
    {
        private static readonly Dictionary<ObjectId, DBObject> allObjects = new Dictionary<ObjectId, DBObject>();
        private static long lastId = 0x1F;

        /// <summary>Data other stand-ins keep in the drawing (the map platform's embedded files), by key.</summary>
        internal readonly SortedDictionary<string, byte[]> Records = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);

        /// <summary>The record that keeps the names of the drawing's blocks in its file.</summary>
        private const string BlockNamesRecord = "CadHost.BlockTable";

        private ObjectId blockTableId;

        public Database()
        {
        }

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
        }

        public string Filename { get; private set; } = string.Empty;

        /// <summary>The file the drawing was read from, or empty.</summary>
        public string OriginalFileName { get; private set; } = string.Empty;

        public TransactionManager TransactionManager { get; } = new ApplicationServices.TransactionManager();

        /// <summary>The drawing's block table, made when first asked for.</summary>
        public ObjectId BlockTableId
        {
            get
            {
                if (blockTableId.IsNull)
                {
                    blockTableId = AddDBObject(new BlockTable());
                    var blockTable = (BlockTable)blockTableId.GetObject(OpenMode.ForWrite);
                    blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
                    blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.PaperSpace });
                }
                return blockTableId;
            }
        }

        /// <summary>
        /// Copies the block definitions into the block table of another drawing (the owner); a block of
        /// the same name there is replaced.
        /// </summary>
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            BlockTable target = (BlockTable)id.GetObject(OpenMode.ForWrite);
            foreach (ObjectId source in identifiers)
            {
                BlockTableRecord record = (BlockTableRecord)source.GetObject(OpenMode.ForRead);
                if (target.Has(record.Name))
                    target.Remove(target[record.Name]);
                mapping.Clones[source] = target.Add(new BlockTableRecord { Name = record.Name });
            }
        }

        /// <summary>Reads the drawing file into this database (the file is read at once, so the mode asks nothing more).</summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password)
        {
            ReadDwgFile(fileName, FileShare.Read, allowCPConversion, password);
        }

        /// <summary>Reads the drawing file into this database.</summary>
        public void ReadDwgFile(string fileName, FileShare fileSharing, bool allowCPConversion, string password)
        {
            if (!File.Exists(fileName))
                throw new Runtime.Exception(Runtime.ErrorStatus.FileNotFound, "eFileNotFound");
            Load(fileName);
        }

        /// <summary>The drawing's DBMOD flags: bit 1 marks changes not saved yet.</summary>
        /// <summary>The model space block, made on first use.</summary>
        public ObjectId CurrentSpaceId
        {
            get
            {
                var blockTable = (BlockTable)BlockTableId.GetObject(OpenMode.ForWrite);
                if (!blockTable.Has(BlockTableRecord.ModelSpace))
                    blockTable.Add(new BlockTableRecord { Name = BlockTableRecord.ModelSpace });
                return blockTable[BlockTableRecord.ModelSpace];
            }
        }

        public int Dbmod { get; set; }

        /// <summary>Whether the drawing records its changes for undo; on until switched off.</summary>
        public bool UndoRecording { get; private set; } = true;

        public void DisableUndoRecording(bool disable)
        {
            UndoRecording = !disable;
        }

        /// <summary>The drawing's units (INSUNITS).</summary>
        public UnitsValue Insunits { get; set; }

        public event DatabaseIOEventHandler BeginSave;

        public event DatabaseIOEventHandler SaveComplete;

        public event EventHandler AbortSave;

        /// <summary>Adds the object to this database and gives it an id and a handle.</summary>
        public ObjectId AddDBObject(DBObject dbObject)
        {
            ObjectId id;
            lock (allObjects)
            {
                id = new ObjectId(new IntPtr(++lastId));
                dbObject.SetOwner(this, id);
                allObjects.Add(id, dbObject);
            }
            ObjectAppended?.Invoke(this, new ObjectEventArgs(dbObject));
            return id;
        }

        /// <summary>Raised when an object has been added to the drawing.</summary>
        public event ObjectEventHandler ObjectAppended;

        /// <summary>The objects of this drawing, in the order they were added.</summary>
        internal IList<DBObject> Objects
        {
            get
            {
                lock (allObjects)
                    return allObjects.Values.Where(o => o.Database == this).ToList();
            }
        }

        private ObjectId layerTableId;
        private ObjectId regAppTableId;
        private ObjectId namedObjectsDictionaryId;

        /// <summary>The drawing's layer table, made with layer 0 when first asked for.</summary>
        public ObjectId LayerTableId
        {
            get
            {
                if (layerTableId.IsNull)
                {
                    layerTableId = AddDBObject(new LayerTable());
                    ((LayerTable)layerTableId.GetObject(OpenMode.ForWrite)).Add(new LayerTableRecord { Name = "0" });
                }
                return layerTableId;
            }
        }

        /// <summary>The layer 0 of the drawing.</summary>
        public ObjectId LayerZero => ((LayerTable)LayerTableId.GetObject(OpenMode.ForRead))["0"];

        /// <summary>The current layer; layer 0 until set.</summary>
        public ObjectId Clayer
        {
            get { return clayer.IsNull ? LayerZero : clayer; }
            set { clayer = value; }
        }

        private ObjectId clayer;

        /// <summary>The table of the applications that wrote extended data.</summary>
        public ObjectId RegAppTableId
        {
            get
            {
                if (regAppTableId.IsNull)
                    regAppTableId = AddDBObject(new RegAppTable());
                return regAppTableId;
            }
        }

        /// <summary>The drawing's root dictionary, made with the layout dictionary when first asked for.</summary>
        public ObjectId NamedObjectsDictionaryId
        {
            get
            {
                if (namedObjectsDictionaryId.IsNull)
                    namedObjectsDictionaryId = AddDBObject(new DBDictionary());
                return namedObjectsDictionaryId;
            }
        }

        /// <summary>
        /// The dictionary of the drawing's layouts, made when first asked for with the model layout and one
        /// paper space layout (Layout1).
        /// </summary>
        public ObjectId LayoutDictionaryId
        {
            get
            {
                var root = (DBDictionary)NamedObjectsDictionaryId.GetObject(OpenMode.ForRead);
                if (root.Contains("ACAD_LAYOUT"))
                    return root.GetAt("ACAD_LAYOUT");
                ObjectId dictionaryId = root.SetAt("ACAD_LAYOUT", new DBDictionary());
                var blockTable = (BlockTable)BlockTableId.GetObject(OpenMode.ForRead);
                Layout.Create(this, "Model", blockTable[BlockTableRecord.ModelSpace], 0);
                Layout.Create(this, "Layout1", blockTable[BlockTableRecord.PaperSpace], 1);
                return dictionaryId;
            }
        }

        /// <summary>The paper space layout shown when TILEMODE is off.</summary>
        internal string CurrentPaperLayout { get; set; }

        /// <summary>TILEMODE: true while the model layout is the current one.</summary>
        public bool TileMode { get; set; } = true;

        /// <summary>The X direction of the model space user coordinate system.</summary>
        public Geometry.Vector3d Ucsxdir { get; set; } = Geometry.Vector3d.XAxis;

        public Geometry.Vector3d Ucsydir { get; set; } = Geometry.Vector3d.YAxis;

        /// <summary>The elevation of new model space objects.</summary>
        public double Elevation { get; set; }

        /// <summary>
        /// Makes a block of the name from the other drawing: its layers and blocks that this drawing lacks are
        /// added (a layer or block of the same name here is used instead), and copies of its model space
        /// entities fill the new block.
        /// </summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            var blocks = (BlockTable)BlockTableId.GetObject(OpenMode.ForWrite);
            var newBlock = new BlockTableRecord { Name = blockName };
            ObjectId newBlockId = blocks.Add(newBlock);
            CopyContent(dataBase, newBlock);
            return newBlockId;
        }

        /// <summary>
        /// Copies the other drawing's layers and blocks that this drawing lacks (one of the same name here is
        /// used instead), and copies of its model space entities into the target block of this drawing.
        /// </summary>
        private void CopyContent(Database dataBase, BlockTableRecord target)
        {
            var map = new Dictionary<ObjectId, ObjectId>();
            var layers = (LayerTable)LayerTableId.GetObject(OpenMode.ForWrite);
            foreach (ObjectId id in (LayerTable)dataBase.LayerTableId.GetObject(OpenMode.ForRead))
            {
                var layer = (LayerTableRecord)id.GetObject(OpenMode.ForRead);
                if (layer.IsErased) continue;
                map[id] = layers.Has(layer.Name) ? layers[layer.Name] : layers.Add(new LayerTableRecord { Name = layer.Name, IsFrozen = layer.IsFrozen, IsLocked = layer.IsLocked, IsOff = layer.IsOff });
            }
            var blocks = (BlockTable)BlockTableId.GetObject(OpenMode.ForWrite);
            var sourceBlocks = (BlockTable)dataBase.BlockTableId.GetObject(OpenMode.ForRead);
            var copies = new List<KeyValuePair<BlockTableRecord, BlockTableRecord>>();
            foreach (ObjectId id in sourceBlocks)
            {
                var block = (BlockTableRecord)id.GetObject(OpenMode.ForRead);
                if (block.IsErased || block.IsLayout) continue;
                if (blocks.Has(block.Name))
                {
                    map[id] = blocks[block.Name];
                    continue;
                }
                var copy = new BlockTableRecord { Name = block.Name, Units = block.Units };
                map[id] = blocks.Add(copy);
                copies.Add(new KeyValuePair<BlockTableRecord, BlockTableRecord>(block, copy));
            }
            copies.Add(new KeyValuePair<BlockTableRecord, BlockTableRecord>((BlockTableRecord)sourceBlocks[BlockTableRecord.ModelSpace].GetObject(OpenMode.ForRead), target));
            foreach (var pair in copies)
            {
                foreach (ObjectId id in pair.Key)
                {
                    var entity = (Entity)id.GetObject(OpenMode.ForRead);
                    if (entity.IsErased) continue;
                    Entity copy = entity.CopyDetached();
                    ObjectId mapped;
                    copy.LayerId = map.TryGetValue(entity.LayerId, out mapped) ? mapped : LayerZero;
                    var reference = copy as BlockReference;
                    if (reference != null && map.TryGetValue(reference.BlockTableRecord, out mapped))
                        reference.BlockTableRecord = mapped;
                    pair.Value.AppendEntity(copy);
                }
            }
        }

        /// <summary>The content (layers, blocks, model space entities) of the drawings written in this session, by file.</summary>
        private static readonly Dictionary<string, Database> written = new Dictionary<string, Database>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The id of the object with the given handle, or ObjectId.Null.</summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            ObjectId id = new ObjectId(new IntPtr(objHandle.Value));
            return Owner(id) == this ? id : ObjectId.Null;
        }

        internal static DBObject Find(ObjectId id)
        {
            lock (allObjects)
            {
                DBObject dbObject;
                return allObjects.TryGetValue(id, out dbObject) ? dbObject : null;
            }
        }

        internal static Database Owner(ObjectId id)
        {
            DBObject dbObject = Find(id);
            return dbObject == null ? null : dbObject.Database;
        }

        internal static Database Read(string fileName)
        {
            var database = new Database();
            database.Load(fileName);
            return database;
        }

        private void Load(string fileName)
        {
            Filename = OriginalFileName = fileName;
            using (var reader = new BinaryReader(File.OpenRead(fileName)))
            {
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    string key = reader.ReadString();
                    Records[key] = reader.ReadBytes(reader.ReadInt32());
                }
            }
            Database content;
            lock (written)
                written.TryGetValue(Path.GetFullPath(fileName), out content);
            if (content != null)
                CopyContent(content, (BlockTableRecord)SymbolUtilityServices.GetBlockModelSpaceId(this).GetObject(OpenMode.ForWrite));
            byte[] blockNames;
            if (Records.TryGetValue(BlockNamesRecord, out blockNames))
            {
                BlockTable blockTable = (BlockTable)BlockTableId.GetObject(OpenMode.ForWrite);
                foreach (string name in Encoding.UTF8.GetString(blockNames).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    if (!blockTable.Has(name))
                        blockTable.Add(new BlockTableRecord { Name = name });
            }
        }

        /// <summary>Reads the rest of the drawing file in; a drawing here is read whole on opening, so nothing is left to read.</summary>
        public void CloseInput(bool closeFile)
        {
        }

        /// <summary>Writes the drawing to the file (one format here, whatever the version).</summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            Save(fileName);
        }

        /// <summary>Raises BeginSave, writes the records to the file and raises SaveComplete; a failure raises AbortSave.</summary>
        internal void Save(string fileName)
        {
            try
            {
                BeginSave?.Invoke(this, new DatabaseIOEventArgs());
                if (!blockTableId.IsNull)
                {
                    var names = ((BlockTable)blockTableId.GetObject(OpenMode.ForRead)).Select(b => ((BlockTableRecord)b.GetObject(OpenMode.ForRead)).Name);
                    Records[BlockNamesRecord] = Encoding.UTF8.GetBytes(string.Join("\n", names));
                }
                using (var writer = new BinaryWriter(File.Create(fileName)))
                {
                    writer.Write(Records.Count);
                    foreach (var record in Records)
                    {
                        writer.Write(record.Key);
                        writer.Write(record.Value.Length);
                        writer.Write(record.Value);
                    }
                }
            }
            catch
            {
                AbortSave?.Invoke(this, EventArgs.Empty);
                throw;
            }
            Filename = fileName;
            var snapshot = new Database();
            snapshot.CopyContent(this, (BlockTableRecord)SymbolUtilityServices.GetBlockModelSpaceId(snapshot).GetObject(OpenMode.ForWrite));
            lock (written)
                written[Path.GetFullPath(fileName)] = snapshot;
            SaveComplete?.Invoke(this, new DatabaseIOEventArgs());
        }
    }
}
