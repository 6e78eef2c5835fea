/*
 * Keeps one lazily created instance of T behind a weak reference, so it can be garbage collected
 * once nothing else holds it and is rebuilt on the next access. When T is a WPF FrameworkElement,
 * its Unloaded event clears the reference, so the next access creates a fresh element instead of
 * reusing the unloaded one.
 */
using JetBrains.Annotations;
using System;
using System.Windows;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{
    internal static class WeakSingleton<T> where T : class, new()
    {
        [CanBeNull]
        private static WeakReference instanceWR = new WeakReference(null);
        [NotNull]
        public static T Instance {
            get {
                if (!instanceWR.IsAlive) {
                    // The WeakReference object serves as the lock because the field is assigned
                    // once and never replaced.
                    lock (instanceWR) {
                        // double checking
                        if (!instanceWR.IsAlive)
                            CreateInstance();
                    }
                }
                return (T)instanceWR.Target;
            }
        }
        private static void CreateInstance()
        {
            T t = new T();
            if (t is FrameworkElement) {
                FrameworkElement e = t as FrameworkElement;
                e.Unloaded += OnFrameworkElementUnloaded;
            }
            instanceWR.Target = t;
        }

        /// <summary>
        /// The handler is removed first so that a later load and unload of the old element cannot
        /// clear a newer instance created in the meantime.
        /// </summary>
        private static void OnFrameworkElementUnloaded(object sender, EventArgs e)
        {
            lock (instanceWR) {
                if (sender is FrameworkElement) {
                    FrameworkElement fe = sender as FrameworkElement;
                    fe.Unloaded -= OnFrameworkElementUnloaded;
                }
                instanceWR.Target = null;
            }
        }
    }
}
