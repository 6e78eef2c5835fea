using System;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// Shows that a long task runs: the wait cursor, from Start until End or disposal.
    /// </summary>
    public class ProgressIndicator : IDisposable
    {
        private Cursor _previousCursor;
        private bool _running;

        public void Start()
        {
            if (_running) return;
            _running = true;
            _previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void End()
        {
            if (!_running) return;
            _running = false;
            Cursor.Current = _previousCursor;
        }

        void IDisposable.Dispose()
        {
            End();
        }
    }
}
