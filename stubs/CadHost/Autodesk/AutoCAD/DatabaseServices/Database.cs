// Stand-in for the CAD host's drawing database: its objects in memory under ids and handles, its block table, and named binary records (with the block names) written to and read from a plain file on save and open.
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

        public TransactionManager TransactionManager { get; } = new TransactionManager();

        /// <summary>The drawing's block table, made when first asked for.</summary>
        public ObjectId BlockTableId
        {
            get
            {
                if (blockTableId.IsNull)
                    blockTableId = AddDBObject(new BlockTable());
                return blockTableId;
            }
        }

        /// <summary>
        /// Copies the block definitions into the block table of another drawing (the owner); a block of
        /// the same name there is replaced or kept as the cloning says.
        /// </summary>
        public void WblockCloneObjects(ObjectIdCollection identifiers, ObjectId id, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            BlockTable target = (BlockTable)id.GetObject(OpenMode.ForWrite);
            foreach (ObjectId source in identifiers)
            {
                BlockTableRecord record = (BlockTableRecord)source.GetObject(OpenMode.ForRead);
                if (target.Has(record.Name))
                {
                    if (cloning != DuplicateRecordCloning.Replace)
                        continue;
                    target.Remove(target[record.Name]);
                }
                mapping.Clones[source] = target.Add(new BlockTableRecord { Name = record.Name });
            }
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
            lock (allObjects)
            {
                ObjectId id = new ObjectId(new IntPtr(++lastId));
                dbObject.SetOwner(this, id);
                allObjects.Add(id, dbObject);
                return id;
            }
        }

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
            byte[] blockNames;
            if (Records.TryGetValue(BlockNamesRecord, out blockNames))
            {
                BlockTable blockTable = (BlockTable)BlockTableId.GetObject(OpenMode.ForWrite);
                foreach (string name in Encoding.UTF8.GetString(blockNames).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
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
                BeginSave?.Invoke(this, new DatabaseIOEventArgs(fileName));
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
            SaveComplete?.Invoke(this, new DatabaseIOEventArgs(fileName));
        }
    }
}
