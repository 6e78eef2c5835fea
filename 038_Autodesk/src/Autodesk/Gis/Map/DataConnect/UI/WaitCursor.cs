/*
 * Temporarily swaps the Windows Forms current cursor for the wait cursor, or for a given one, and
 * puts the earlier cursor back on disposal, so it suits a using block around slow work.
 */
using System;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    class WaitCursor : IDisposable
    {
        /// <summary>
        /// Captured by the field initializer, which runs before either constructor body changes the
        /// cursor.
        /// </summary>
        private Cursor mOldCursor = Cursor.Current;

        public WaitCursor(Cursor cursor)
        {
            if (Cursor.Current != null)
            {
                Cursor.Current = cursor;
            }
        }

        public WaitCursor()
        {
            if (Cursor.Current != null)
            {
                Cursor.Current = Cursors.WaitCursor;
            }
        }

        private void Restore()
        {
            if (mOldCursor != null)
            {
                Cursor.Current = mOldCursor;
                mOldCursor = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (mOldCursor != null)
                {
                    Cursor.Current = mOldCursor;
                    // Clearing it makes a second Dispose call leave the cursor alone.
                    mOldCursor = null;
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
