/*
 * Wraps a BlockTableRecordEnumerator so a using block disposes it. op_MemberSelection hands out
 * the wrapped enumerator, and Dispose releases it through the disposing pattern.
 */
using Autodesk.AutoCAD.DatabaseServices;
using System;

namespace Handles {
    /// <summary>
    /// Owns a <see cref="BlockTableRecordEnumerator"/> and disposes it together with this handle.
    /// </summary>
    internal class BlockEnumeratorHandle : IDisposable {
        private BlockTableRecordEnumerator m_handle;

        public BlockEnumeratorHandle(BlockTableRecordEnumerator _ptr) {
            m_handle = _ptr;
        }

        /// <summary>
        /// Returns the wrapped enumerator without giving up ownership, so disposing the handle
        /// still disposes it.
        /// </summary>
        public BlockTableRecordEnumerator op_MemberSelection() {
            return m_handle;
        }

        private void ReleaseHandle() {
            if (m_handle != null) {
                IDisposable disposable = m_handle;
                if (disposable != null) {
                    disposable.Dispose();
                }
            }
        }

        private bool valid() {
            return m_handle != null;
        }

        /// <summary>
        /// Only a true argument releases the enumerator, and this class declares no finalizer that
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
