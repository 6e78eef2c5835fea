/*
 * Checks that a WindowFocusReset, created through reflection, moves focus to a window after it is
 * disposed, and only once queued work has run.
 */
using System;
using System.Windows.Forms;
using System.Windows.Threading;
using Xunit;

namespace Tests.PrintLayoutToolbar
{
    public class WindowFocusResetTests
    {
        private static readonly Type ResetType = Type.GetType(
            "Autodesk.Gis.Map.PrintLayout.UI.Toolbar.WindowFocusReset, Autodesk.Gis.Map.PrintLayout.UI.Toolbar", true);

        private static IDisposable NewReset(params object[] args)
        {
            return (IDisposable)Activator.CreateInstance(ResetType, args);
        }

        /// <summary>
        /// Queues a Background-priority callback that ends a pushed dispatcher frame, so dispatcher
        /// work queued ahead of it runs first; DoEvents then handles the resulting window messages.
        /// </summary>
        private static void RunQueuedWork()
        {
            DispatcherFrame frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(delegate { frame.Continue = false; }));
            Dispatcher.PushFrame(frame);
            Application.DoEvents();
        }

        [Fact]
        public void FocusGoesBackAfterDisposeUnlessDisabled()
        {
            using (Form form = new Form())
            {
                TextBox first = new TextBox();
                TextBox second = new TextBox();
                form.Controls.Add(first);
                form.Controls.Add(second);
                form.Show();
                Application.DoEvents();

                second.Focus();
                IDisposable reset = NewReset(first.Handle);
                reset.Dispose();
                // Dispose only queues the focus change: second keeps focus until the queued work
                // runs.
                Assert.True(second.Focused);
                RunQueuedWork();
                Assert.True(first.Focused);

                second.Focus();
                reset = NewReset(first.Handle);
                // Calling Disable before Dispose cancels the focus change.
                ResetType.GetMethod("Disable").Invoke(reset, null);
                reset.Dispose();
                RunQueuedWork();
                Assert.True(second.Focused);

                second.Focus();
                // Created without a handle, the reset goes back to the control that had focus when
                // it was created, here second, even though first has focus at Dispose.
                reset = NewReset();
                first.Focus();
                reset.Dispose();
                RunQueuedWork();
                Assert.True(second.Focused);

                // The static method, given this handle value, leaves focus on second.
                ResetType.GetMethod("SetFocusAsynch").Invoke(null, new object[] { new IntPtr(12345) });
                RunQueuedWork();
                Assert.True(second.Focused);
            }
        }
    }
}
