/*
 * Lazily creates one shared FeatureServiceListener the first time Instance is read. It pairs that
 * listener with a DisplayManagerHandler built from it and kept in a static field.
 */
using System.Runtime.CompilerServices;
using Autodesk.Map.IM.Display.DisplayModelManagement;

namespace Autodesk.Map.IM.FeatureServiceListener
{
    public static class FeatureServiceListenerFactory
    {
        static readonly object LockObject = new object();
        private static volatile FeatureServiceListener singleton;

        public static FeatureServiceListener Instance
        {
            get
            {
                if (singleton == null)
                {
                    lock (LockObject)
                    {
                        // Checked again under the lock because another thread may have created the
                        // listener between the first test and taking the lock.
                        if (singleton == null)
                        {
                            singleton = new FeatureServiceListener();
                            displayManagerHandler = new DisplayManagerHandler(singleton);
                        }
                    }
                }
                return singleton;
            }
        }

        private static DisplayManagerHandler displayManagerHandler;
    }
}
