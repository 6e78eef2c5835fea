// Stand-in for the CAD host's drawing database: holds its objects in memory under ids and handles.
using System.Collections.Generic;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Database : DisposableWrapper
    {
        private static readonly Dictionary<ObjectId, DBObject> allObjects = new Dictionary<ObjectId, DBObject>();
        private static long lastId = 0x1F;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
        }

        /// <summary>The drawing's DBMOD flags: bit 1 marks changes not saved yet.</summary>
        public int Dbmod { get; set; }

        /// <summary>Adds the object to this database and gives it an id and a handle.</summary>
        public ObjectId AddDBObject(DBObject dbObject)
        {
            lock (allObjects)
            {
                ObjectId id = new ObjectId(new System.IntPtr(++lastId));
                dbObject.SetOwner(this, id);
                allObjects.Add(id, dbObject);
                return id;
            }
        }

        /// <summary>The id of the object with the given handle, or ObjectId.Null.</summary>
        public ObjectId GetObjectId(bool createIfNotFound, Handle objHandle, int identifier)
        {
            ObjectId id = new ObjectId(new System.IntPtr(objHandle.Value));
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
    }
}
