// Stand-in for the map platform's progress indicator: the wait cursor while a long task runs, with its current message.
using System;
using System.Windows.Forms;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// Shows that a long task runs: the wait cursor, from Start until End or disposal, with the task's current message.
    /// </summary>
    public class ProgressIndicator : IDisposable
    {
        private Cursor _previousCursor;
        private bool _running;

        /// <summary>What the task does now.</summary>
        public string Message { get; set; }

        /// <summary>Whether the indicator offers to cancel the task.</summary>
        public bool ShowCancel { get; set; }

        public void Start()
        {
            if (_running) return;
            _running = true;
            _previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        /// <summary>Starts with a title and a first message; <paramref name="steps"/> is the number of steps (0 when not known).</summary>
        public void Start(string title, string message, int steps)
        {
            Start();
        }

        public bool IsInProgress()
        {
            return _running;
        }

        /// <summary>Whether the user cancelled the task: the console host shows no cancel button, so never.</summary>
        public bool IsCanceled()
        {
            return false;
        }

        public void End()
        {
            if (!_running) return;
            _running = false;
            Cursor.Current = _previousCursor;
        }

        public void Dispose()
        {
            End();
        }
    }
}
