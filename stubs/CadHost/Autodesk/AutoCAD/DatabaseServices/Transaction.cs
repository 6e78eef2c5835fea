// Stand-in for the CAD host's transaction: objects live in memory, so they are changed in place; a transaction is the top one of its manager until it ends.
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Transaction : IDisposable
    {
        private TransactionManager manager;

        public Transaction()
        {
        }

        internal Transaction(TransactionManager manager)
        {
            this.manager = manager;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased) => GetObject(id, mode, openErased, false);

        /// <summary>The object of the id; an erased one only when asked for.</summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            DBObject dbObject = id.GetObject(mode);
            if (dbObject.IsErased && !openErased)
                throw new Runtime.Exception(Runtime.ErrorStatus.WasErased, "eWasErased");
            if (mode == OpenMode.ForWrite)
                dbObject.IsWriteEnabled = true;
            return dbObject;
        }

        /// <summary>Takes a new object the caller has added to the database into the transaction.</summary>
        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        public void Commit()
        {
            End();
        }

        public void Dispose()
        {
            End();
        }

        private void End()
        {
            if (manager == null) return;
            manager.End(this);
            manager = null;
        }
    }
}
