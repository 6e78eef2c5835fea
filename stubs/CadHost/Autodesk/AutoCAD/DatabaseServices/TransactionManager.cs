// Stand-in for the CAD host's transaction manager of a drawing: the stack of open transactions; objects are read in place.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class TransactionManager
    {
        private readonly List<Transaction> open = new List<Transaction>();

        /// <summary>The transaction started last and not yet ended; null when none is open.</summary>
        public Transaction TopTransaction => open.Count == 0 ? null : open[open.Count - 1];

        public Transaction StartTransaction()
        {
            var transaction = new Transaction(this);
            open.Add(transaction);
            return transaction;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode) => GetObject(id, mode, false, false);

        /// <summary>The object of the id, read inside the top transaction; none open throws.</summary>
        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased, bool forceOpenOnLockedLayer)
        {
            if (TopTransaction == null)
                throw new Runtime.Exception(Runtime.ErrorStatus.NoActiveTransactions, "eNoActiveTransactions");
            return TopTransaction.GetObject(id, mode, openErased, forceOpenOnLockedLayer);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
            if (TopTransaction == null)
                throw new Runtime.Exception(Runtime.ErrorStatus.NoActiveTransactions, "eNoActiveTransactions");
        }

        /// <summary>Ends the transaction and every one started after it.</summary>
        internal void End(Transaction transaction)
        {
            int index = open.IndexOf(transaction);
            if (index >= 0)
                open.RemoveRange(index, open.Count - index);
        }
    }
}
