// Stand-in for the framework's event data of a registered document: the document.
using System;

namespace Autodesk.Map.IM.Events
{
    public class DocumentEventArgs : EventArgs
    {
        public DocumentEventArgs(Data.Sys.Document document)
        {
            Document = document;
        }

        public Data.Sys.Document Document { get; }
    }
}
