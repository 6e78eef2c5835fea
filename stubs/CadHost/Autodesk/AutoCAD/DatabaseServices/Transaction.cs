// Stand-in for the CAD host's transaction: objects live in memory, so they are changed in place.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Transaction : IDisposable
    {
        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false);

        /// <summary>The object of the id; an erased one only when <paramref name="openErased"/> is set.</summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            DBObject dbObject = id.GetObject(mode);
            if (dbObject.IsErased && !openErased)
                throw new Runtime.Exception(Runtime.ErrorStatus.WasErased, "eWasErased");
            return dbObject;
        }

        /// <summary>Objects live in memory once added to their database, so nothing more is kept.</summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        public void Commit()
        {
        }

        public void Dispose()
        {
        }
    }
}
