/*
 * Exposes two events, offline-mode change and edit-set save. Each event is backed by a public
 * delegate field: the event's add and remove accessors combine handlers into that field, and a
 * matching raise_ method invokes it only when at least one handler is attached. Disposal follows
 * the standard pattern. Dispose() runs Dispose(true) and suppresses finalization, and both the
 * disposing and the finalizing branch end in Cleanup. The class also holds raw pointers to a
 * native event listener and a native database.
 */
using System;
using Autodesk.Map.IM.Settings;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.Platform.Desktop;
using Autodesk.Map.IM.Data;
using Autodesk.Map.Platform.Services;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Services;
using Autodesk.Map.IM.ExceptionDialog;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Genuine;
using Autodesk.Map.IM.GeometryConverter.Factory;
using Autodesk.Map.IM.ApplicationServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.Map.IM.GwsInterface
{
    public partial class GwsEvents : IDisposable
    {
        #region Constructors & Finalizer & Dispose

        /// <summary>
        /// This and ReleaseOnFinalize run the same Cleanup, so the disposing and finalizing paths
        /// release identical state.
        /// </summary>
        private void ReleaseOnDispose()
        {
            Cleanup();
        }

        private void ReleaseOnFinalize()
        {
            Cleanup();
        }

        #endregion

        #region Public methods

        #region Events and Delegates

        /// <summary>
        /// The accessors write to the public field below, so handlers added through the event and
        /// delegates assigned directly to the field share one invocation list.
        /// </summary>
        public event OfflineModeToBeChangedCancelEventHandler OfflineModeToBeChanged
        {
            add
            {
                this.offlineModeToBeChangedCancelHandler += value;
            }

            remove
            {
                this.offlineModeToBeChangedCancelHandler -= value;
            }
        }

        /// <summary>
        /// The null check makes raising with no subscribers a no-op instead of a
        /// NullReferenceException. Handlers run in subscription order on the caller's thread.
        /// </summary>
        public void raise_OfflineModeToBeChanged(object sender, OfflineModeToBeChangedCancelEventArgs e)
        {
            if (this.offlineModeToBeChangedCancelHandler != null)
                this.offlineModeToBeChangedCancelHandler(sender, e);
        }
        public OfflineModeToBeChangedCancelEventHandler offlineModeToBeChangedCancelHandler;


        public event BeforeEditSetSaveEventHandler BeforeEditSetSave
        {
            add
            {
                this.beforeEditSetSaveHandler += value;
            }

            remove
            {
                this.beforeEditSetSaveHandler -= value;
            }
        }

        public void raise_BeforeEditSetSave(object sender, BeforeEditSetSaveEventArgs e)
        {
            if (this.beforeEditSetSaveHandler != null)
                this.beforeEditSetSaveHandler(sender, e);
        }

        public BeforeEditSetSaveEventHandler beforeEditSetSaveHandler = null;

        #endregion
        #endregion

        #region Protected methods
        /// <summary>
        /// disposing is true when called from Dispose(); either value ends in Cleanup, and only the
        /// helper used differs.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseOnDispose();
            }
            else
            {
                ReleaseOnFinalize();
            }
        }
        #endregion // Protected methods

        #region Public methods

        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already run Cleanup, so finalization is suppressed for this
            // object.
            GC.SuppressFinalize(this);
        }

        #endregion // Public methods

        #region Private methods and operators

        /// <summary>
        /// Clears only the edit-set save handlers; offline-mode change handlers stay attached.
        /// </summary>
        private void DetachEventListeners()
        {
            this.beforeEditSetSaveHandler = null;
        }

        #endregion // Private methods and operators

        /// <summary>
        /// These are native pointers that the garbage collector does not track, so releasing what
        /// they point to has to be done explicitly.
        /// </summary>
        unsafe private GwsEventListener* gwsEventListener;
        unsafe private AcDbDatabase* database;
    }
}
