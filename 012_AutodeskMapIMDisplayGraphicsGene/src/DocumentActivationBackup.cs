/*
 * Remembers which AutoCAD document was active when the object was created, and on Dispose makes it
 * active again if another document has taken over. A using block can therefore switch documents
 * and restore the earlier one afterwards.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using System;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    internal class DocumentActivationBackup : IDisposable
    {
        private readonly Document previousActiveDocument;

        public DocumentActivationBackup()
        {
            previousActiveDocument = Application.DocumentManager.MdiActiveDocument;
        }

        public void Dispose()
        {
            if (null != previousActiveDocument && !previousActiveDocument.IsActive && Application.DocumentManager.IsApplicationContext)
            {
                Application.DocumentManager.MdiActiveDocument = previousActiveDocument;
            }
        }
    }
}
