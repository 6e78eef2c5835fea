using System;
using System.Windows.Threading;

namespace Autodesk.Gis.Map.PrintLayout.UI.Toolbar
{
    /// <summary>
    /// Scope object whose Dispose queues focus back to the stored window once the thread is idle.
    /// </summary>
    internal class WindowFocusReset : IDisposable
    {
        IntPtr focusHwnd = IntPtr.Zero;

        public WindowFocusReset()
            : this(IntPtr.Zero) { }

        /// <summary>
        /// Creates a WindowFocusReset object for a particular window.  It will
        /// attempt to return focus to the given window when Dispose is called.  
        /// Typically either pass the appropriate window handle to the constructor
        /// or call GetFocusedWindow() first thing in a method and store the result
        /// in a variable which is then provided to this constructor.
        /// GetFocusedWindow() doesn't work when it's called within the constructor,
        /// because the caller's context is gone once the constructor has been 
        /// entered.
        /// </summary>
        public WindowFocusReset(IntPtr handle)
        {
            // Errors while reading handles are swallowed so construction never throws.
            try
            {
                IntPtr hWnd = Extensions.IsValidWindowHandle(handle) ? handle : Extensions.GetFocusedWindow();

                // The handle passed in, else the focused window, is stored when valid; otherwise
                // focusHwnd stays zero and Dispose does nothing.
                if (Extensions.IsValidWindowHandle(hWnd))
                {
                    focusHwnd = hWnd;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets focus for a window.  If a valid window handle is present, focus
        /// is scheduled to be set later when the calling thread is not doing anything.
        /// This allows other stuff in progress (potentially spawning new windows
        /// that steal focus) to finish first, allowing focus to be set as expected
        /// rather than having it be stolen.
        /// </summary>
        /// <param name="windowHandle">
        /// The window handle to receive focus.
        /// </param>
        public static void SetFocusAsynch(IntPtr windowHandle)
        {
            // An invalid or zero handle queues nothing.
            if (!Extensions.IsValidWindowHandle(windowHandle))
            {
                return;
            }

            try
            {
                Dispatcher currDispatcher = Dispatcher.CurrentDispatcher;
                // Normal priority queues the call behind work already waiting on this thread's
                // dispatcher, so windows opened in the meantime are created before focus is given
                // back.
                currDispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(
                    delegate ()
                    {
                        // The callback runs later with no caller left to catch errors, so failures
                        // there are swallowed.
                        try
                        {
                            Extensions.SetFocusByHandle(windowHandle);
                        }
                        catch (System.Exception)
                        {
                            ;
                        }
                    }));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Disables focus reset when the WindowFocusReset object goes out
        /// of scope.  This should only be needed when the window related to
        /// an instance of this class has been closed.
        /// </summary>
        public void Disable()
        {
            // A zero handle fails the validity check in Dispose, so nothing is scheduled.
            focusHwnd = IntPtr.Zero;
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);

            // Focus is only scheduled here, so it changes after Dispose returns, not during the
            // call.
            if (Extensions.IsValidWindowHandle(focusHwnd))
            {
                SetFocusAsynch(focusHwnd);
            }

            GC.KeepAlive(this);
        }

        ~WindowFocusReset()
        {
        }
    }
}
