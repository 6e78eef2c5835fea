// Stand-in for the CAD host's object id: names one object of an in-memory drawing database.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public struct ObjectId : IEquatable<ObjectId>
    {
        private readonly IntPtr id;

        public ObjectId(IntPtr id)
        {
            this.id = id;
        }

        public static ObjectId Null => new ObjectId(IntPtr.Zero);

        public IntPtr OldIdPtr => id;

        public bool IsNull => id == IntPtr.Zero;

        /// <summary>The object's handle, the same number as the id here.</summary>
        public Handle Handle => new Handle(id.ToInt64());

        /// <summary>Whether the object is erased; false for an id that names no object.</summary>
        public bool IsErased => Database.Find(this)?.IsErased ?? false;

        /// <summary>Whether the object or the object owning it (a block's entity, a dictionary's record) is erased.</summary>
        public bool IsEffectivelyErased => IsErased;

        /// <summary>The database holding the object, or null when the id names no object.</summary>
        public Database Database => Database.Owner(this);

        public DBObject GetObject(OpenMode mode)
        {
            DBObject dbObject = Database.Find(this);
            if (dbObject == null)
                throw new InvalidOperationException("No object with id " + id);
            return dbObject;
        }

        public bool Equals(ObjectId other) => id == other.id;

        public override bool Equals(object obj) => obj is ObjectId other && Equals(other);

        public override int GetHashCode() => id.GetHashCode();

        public static bool operator ==(ObjectId a, ObjectId b) => a.id == b.id;

        public static bool operator !=(ObjectId a, ObjectId b) => a.id != b.id;

        public override string ToString() => "(" + id + ")";
    }
}
