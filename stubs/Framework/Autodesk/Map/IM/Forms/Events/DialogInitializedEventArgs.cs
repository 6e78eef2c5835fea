// Stand-in for the framework's notice that a form dialog of a document has been made.
using System;

namespace Autodesk.Map.IM.Forms.Events
{
    public class DialogInitializedEventArgs : EventArgs
    {
        public DialogInitializedEventArgs(Dialog dialog)
        {
            Dialog = dialog;
        }

        public Dialog Dialog { get; }
    }
}
