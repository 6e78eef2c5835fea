// Stand-in for the framework's application-activated event data: the application that is now active, or null.
using System;

namespace Autodesk.Map.IM.Forms.Events
{
    public class ApplicationActivatedEventArgs : EventArgs
    {
        public ApplicationActivatedEventArgs(Application activeApplication)
        {
            ActiveApplication = activeApplication;
        }

        public Application ActiveApplication { get; }
    }
}
