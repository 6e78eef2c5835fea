/*
 * A disposable type whose Dispose() runs Cleanup and suppresses finalization. It holds a flag and
 * a short value, which start as false and zero.
 */
using System;

namespace Autodesk.Map.IM.GwsInterface
{
    public partial class GwsSwitchOffErrorReporting : IDisposable
    {
        #region Constructors and Finalizer
        #endregion

        #region Protected and internal methods

        /// <summary>
        /// Cleanup runs only when disposing is true; a call with false does nothing here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Cleanup();
            }
        }

        #endregion

        #region Public methods

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion // Public methods

        #region Private methods and operators

        #endregion // Private methods and operators

        private bool backUp = false;
        private short previous = 0;
    }
}
