// Stand-in for the CAD host's lock mode change of a drawing: the drawing locked for a command and the command's global name.
using System;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentLockModeChangedEventArgs : EventArgs
    {
        public DocumentLockModeChangedEventArgs(Document document, string globalCommandName)
        {
            Document = document;
            GlobalCommandName = globalCommandName;
        }

        public Document Document { get; }

        public string GlobalCommandName { get; }
    }
}
