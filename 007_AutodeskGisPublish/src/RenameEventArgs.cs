/*
 * Argument types for the rename flow: RenamingEventArgs carries the old and proposed names to
 * PreRename handlers, which may set Cancel together with a CancelReason, and
 * RenameCancelledEventArgs hands that reason, fixed at construction, to RenameCancelled listeners.
 */
using System;
using System.ComponentModel;

namespace Autodesk.Gis.Publish
{
    public class RenamingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Stays null until a cancelling handler sets it, and the same value is then passed into
        /// RenameCancelledEventArgs.
        /// </summary>
        private string mCancelReason;
        private string mNewName;
        private string mOldName;

        /// <summary>
        /// The old name comes first in the parameter list; swapping the arguments would give
        /// handlers reversed names.
        /// </summary>
        public RenamingEventArgs(string oldName, string newName)
        {
            this.mNewName = newName;
            this.mOldName = oldName;
        }

        public string NewName
        {
            get
            {
                return this.mNewName;
            }
        }

        public string OldName
        {
            get
            {
                return this.mOldName;
            }
        }

        public string CancelReason
        {
            get
            {
                return this.mCancelReason;
            }
            set
            {
                this.mCancelReason = value;
            }
        }
    }

    /// <summary>
    /// Immutable after construction, so every RenameCancelled listener sees the same reason.
    /// </summary>
    public class RenameCancelledEventArgs : EventArgs
    {
        private string mCancelReason;

        public RenameCancelledEventArgs(string cancelReason)
        {
            this.mCancelReason = cancelReason;
        }

        public string CancelReason
        {
            get
            {
                return this.mCancelReason;
            }
        }
    }

}
