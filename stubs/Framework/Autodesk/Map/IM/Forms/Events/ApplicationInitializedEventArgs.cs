// Stand-in for the framework's application-initialized event data: the application whose start has ended.
using System;

namespace Autodesk.Map.IM.Forms.Events
{
    public class ApplicationInitializedEventArgs : EventArgs
    {
        public ApplicationInitializedEventArgs(Application initializedApplication)
        {
            InitializedApplication = initializedApplication;
        }

        public Application InitializedApplication { get; }
    }
}
