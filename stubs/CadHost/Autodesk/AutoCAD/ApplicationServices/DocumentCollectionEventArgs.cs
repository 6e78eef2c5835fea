// Stand-in for the CAD host's document collection event data: the document concerned.
using System;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentCollectionEventArgs : EventArgs
    {
        public DocumentCollectionEventArgs(Document document)
        {
            Document = document;
        }

        public Document Document { get; }
    }
}
