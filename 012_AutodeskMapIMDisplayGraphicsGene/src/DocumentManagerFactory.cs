using System;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.DependancyInterfaces;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// IDocumentManager provides the functionality necessary to manage <see cref="IMapDocument"/> instances.
    /// <see cref="IMapDocument"/> instances represent an <see cref="IDisplayModelMap"/> as opposed to an AutoCAD drawing file. 
    /// They are the collection of <see cref="IDisplayModelMap"/> and <see cref="Autodesk.AutoCAD.ApplicationServices.Document"/> 
    /// instances respectively.
    /// This class is not thread safe.
    /// </summary>
    [Obsolete("No longer supported; the document manager is no longer a singleton. It is a service instead, use Application.Services.GetService<IDocumentManager>().",false)]
    public static class DocumentManagerFactory
    {
        /// <summary>
        /// Gets the singleton <see cref="IDocumentManager"/>.
        /// </summary>
        [Obsolete("No longer supported; the document manager is no longer a singleton. It is a service instead, use Application.Services.GetService<IDocumentManager>().", false)]
        public static IDocumentManager Instance
        {
            get
            {
                // Resolves the manager from the active application's services on each call, so
                // callers can receive different instances as the active application changes.
                Application app = Application.Active;
                if (ReferenceEquals(null, app))
                    throw new NotSupportedException("No active application found in obsolete call.");

                IDocumentManager dm = app.Services.GetService<IDocumentManager>();
                // A missing service throws instead of returning null, so callers never get a null
                // manager.
                if (ReferenceEquals(null, dm))
                    throw new NotSupportedException("No IDocumentManager service found in obsolete call.");

                return dm;
            }
        }
    }
}
