/*
 * Wraps a disposable collection of database objects so a using block disposes it.
 * op_MemberSelection lends the collection out, and Dispose passes through ReleaseHandle to dispose
 * it.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Collections.Generic;
using System;

namespace Handles {
    /// <summary>
    /// Owns a disposable collection of database objects and disposes it together with this handle.
    /// </summary>
    internal class DbObjectCollectionHandle : IDisposable {
        private IDisposableCollection<DBObject> m_handle;

        public DbObjectCollectionHandle(IDisposableCollection<DBObject> _ptr) {
            m_handle = _ptr;
        }

        /// <summary>
        /// Hands out the wrapped collection while the handle keeps ownership; disposing the handle
        /// disposes it.
        /// </summary>
        public IDisposableCollection<DBObject> op_MemberSelection() {
            return m_handle;
        }

        private void ReleaseHandle() {
            IDisposableCollection<DBObject> handle = m_handle;
            // The cast to object makes this a plain reference check against null.
            if ((object)handle != null) {
                IDisposable disposable = handle;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        private bool valid() {
            return (object)m_handle != null;
        }

        /// <summary>
        /// Only a true argument releases the collection, and this class declares no finalizer that
        /// would pass false.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                ReleaseHandle();
            }
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
