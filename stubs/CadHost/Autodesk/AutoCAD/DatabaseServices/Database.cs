// Stand-in for the CAD host's drawing database: its objects in memory under ids and handles, and named binary records written to and read from a plain file on save and open.
using System;
using System.Collections.Generic;
using System.IO;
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

        public Database()
        {
        }

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
        }

        public string Filename { get; private set; } = string.Empty;

        /// <summary>The drawing's DBMOD flags: bit 1 marks changes not saved yet.</summary>
        public int Dbmod { get; set; }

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
            var database = new Database { Filename = fileName };
            using (var reader = new BinaryReader(File.OpenRead(fileName)))
            {
                for (int count = reader.ReadInt32(); count > 0; count--)
                {
                    string key = reader.ReadString();
                    database.Records[key] = reader.ReadBytes(reader.ReadInt32());
                }
            }
            return database;
        }

        /// <summary>Raises BeginSave, writes the records to the file and raises SaveComplete; a failure raises AbortSave.</summary>
        internal void Save(string fileName)
        {
            try
            {
                BeginSave?.Invoke(this, new DatabaseIOEventArgs(fileName));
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
