// Stand-in for the framework's exception dialog: shows the exception and offers to end the process.
using System;
using System.Diagnostics;
using System.Windows.Forms;
using log4net;

namespace Autodesk.Map.IM.ExceptionDialog
{
    public static class Dialog
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(Dialog));

        /// <summary>Raised just before the dialog kills the process on the user's request.</summary>
        public static event EventHandler ProcessKill;

        /// <summary>
        /// Logs and shows the exception; with <paramref name="allowKill"/> the user may end the
        /// process (Abort), which raises <see cref="ProcessKill"/> first.
        /// </summary>
        public static void ShowExceptionDialog(System.Exception exception, bool allowKill)
        {
            ShowExceptionDialog(exception, allowKill, false);
        }

        /// <summary>Shows the exception over <paramref name="owner"/> (the dialog has no owner of its own here).</summary>
        public static void ShowExceptionDialog(System.Windows.Forms.IWin32Window owner, System.Exception exception, bool allowKill, bool showDetails)
        {
            ShowExceptionDialog(exception, allowKill, showDetails);
        }

        public static void ShowExceptionDialog(System.Exception exception, bool allowKill, bool showDetails)
        {
            log.Error("Unhandled exception", exception);
            string text = exception == null ? "Unknown error" : (showDetails ? exception.ToString() : exception.Message);
            DialogResult result = MessageBox.Show(text, "Error", allowKill ? MessageBoxButtons.AbortRetryIgnore : MessageBoxButtons.OK, MessageBoxIcon.Error);
            if (allowKill && result == DialogResult.Abort)
            {
                ProcessKill?.Invoke(null, EventArgs.Empty);
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
