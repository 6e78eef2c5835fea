// Stand-in for the framework's WPF window helpers: find an element below another, let pending dispatcher work run, show a window modal to its owner only, step a window aside while the user works in the map.
using System;
using System.Windows;
using System.Windows.Threading;

namespace Autodesk.Map.IM.Forms.WpfControls
{
    public static class Extensions
    {
        public static T FindVisualDescendantByType<T>(this DependencyObject element) where T : DependencyObject
        {
            return UIHelper.FindVisualDescendantByType<T>(element);
        }

        /// <summary>Runs the dispatcher work queued before this call (input, rendering).</summary>
        public static void DoEvents(this DispatcherObject element)
        {
            element.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
        }

        /// <summary>Shows the window while its owner is disabled; the owner is enabled again when the window closes.</summary>
        public static void ShowModalOnlyToOwner(this Window window)
        {
            Window owner = window.Owner;
            if (owner != null)
            {
                owner.IsEnabled = false;
                window.Closed += (sender, e) => owner.IsEnabled = true;
            }

            window.Show();
        }

        /// <summary>Hides the window (and enables its owner) until the returned object is disposed.</summary>
        public static IDisposable Deactivate(this Window window)
        {
            return new Deactivation(window);
        }

        private sealed class Deactivation : IDisposable
        {
            private readonly Window window;
            private readonly bool ownerWasEnabled;

            public Deactivation(Window window)
            {
                this.window = window;
                ownerWasEnabled = window.Owner == null || window.Owner.IsEnabled;
                if (window.Owner != null)
                {
                    window.Owner.IsEnabled = true;
                }

                window.Hide();
            }

            public void Dispose()
            {
                if (window.Owner != null)
                {
                    window.Owner.IsEnabled = ownerWasEnabled;
                }

                window.Show();
                window.Activate();
            }
        }
    }
}
