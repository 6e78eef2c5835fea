// Stand-in for the CAD host's document lock: counts the locks held on a drawing until disposed.
using System;

namespace Autodesk.AutoCAD.ApplicationServices
{
    public class DocumentLock : IDisposable
    {
        private Document document;

        internal DocumentLock(Document document)
        {
            this.document = document;
            document.LockCount++;
        }

        public void Dispose()
        {
            if (document == null) return;
            document.LockCount--;
            document = null;
        }
    }
}
