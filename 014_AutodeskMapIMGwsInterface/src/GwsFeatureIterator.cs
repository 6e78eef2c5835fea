/*
 * Wraps a native feature iterator pointer for managed callers. Stepping goes through the readnext
 * delegate, and the raw pointer is exposed for direct native access. ReadNext adds no logic of its
 * own, so stepping behaviour depends entirely on which method is assigned to readnext. Disposal
 * goes through Dispose(bool) into Cleanup, with true or false depending on the calling path.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Collections;
using System.Runtime.InteropServices;
namespace Autodesk.Map.IM.GwsInterface
{
    internal partial class GwsFeatureIterator : IDisposable
    {
        # region Constants
        private const int ITERATORTHRESHOLD = 10;
        # endregion Constants

        private GwsInterface gwsinterface;
        private unsafe IGWSFeatureIterator* featureIterator;
        private Autodesk.Map.IM.Collections.Generic.HashSet<long> hashedFIDs;

        /// <summary>
        /// Must be assigned before ReadNext is called; invoking it while it is null throws
        /// NullReferenceException.
        /// </summary>
        private ReadNextDelegate readnext;

        private bool _disposed;

        #region Releasing unmanaged Resources
        private void _ReleaseUnManagedResources()
        {
            Cleanup(true);
        }
        #endregion // Releasing unmanaged Resources

        #region Freeing managed resources
        private void _FreeManagedResources()
        {
            Cleanup(false);
        }
        #endregion

        #region IFeaturIterator methods

        /// <summary>
        /// U1 marshalling passes the bool as a single byte when the method is called across the
        /// native boundary.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool ReadNext()
        {
            return readnext();
        }

        public unsafe IGWSFeatureIterator* FeatureIterator
        {
            get
            {
                return featureIterator;
            }
        }

        #endregion

        # region IDisposable Members

        /// <summary>
        /// An explicit Dispose() passes true and ends in Cleanup(true); a false argument ends in
        /// Cleanup(false).
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _ReleaseUnManagedResources();
            }
            else
            {
                _FreeManagedResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        # endregion

        # region Private definitions
        /// <summary>
        /// U1 marshalling matches ReadNext's one-byte bool return.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private delegate bool ReadNextDelegate();
        #endregion
    }
}
