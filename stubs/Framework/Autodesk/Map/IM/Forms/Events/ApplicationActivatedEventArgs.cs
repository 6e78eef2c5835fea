// Stand-in for the framework's application-activated event data: the now active application, null when none is.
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
