// Stand-in for the framework's database transaction: the statements of the connection between its start and its commit or rollback.
using System;
using System.Data;

namespace Autodesk.Map.IM.Data.Provider
{
    public class Transaction : IDbTransaction
    {
        private IDbTransaction transaction;

        internal Transaction(IDbTransaction transaction)
        {
            this.transaction = transaction;
        }

        public void Commit()
        {
            transaction.Commit();
        }

        public void Rollback()
        {
            transaction.Rollback();
        }

        public IDbConnection Connection => transaction?.Connection;

        public IsolationLevel IsolationLevel => transaction.IsolationLevel;

        public void Dispose()
        {
            if (transaction != null)
            {
                transaction.Dispose();
                transaction = null;
            }
        }
    }
}
