// Stand-in for the map platform's progress indicator: the wait cursor while a long task runs.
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

        /// <summary>Whether the indicator offers to cancel the task.</summary>
        public bool ShowCancel { get; set; }

        /// <summary>Starts the indicator of a task of that many steps, titled with the caption and message.</summary>
        public void Start(string caption, string message, int steps)
        {
            Start();
        }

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
