using System;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using AcadApp2 = Autodesk.AutoCAD.ApplicationServices.Application;
using Autodesk.AutoCAD.Windows;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Map.MapServices.MapDocumentService;
using System.Drawing;
using Autodesk.Map.IM.Services;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.Collections;

namespace Autodesk.Map.IM.MapConnector.MapDocumentService
{
    /// <summary>
    /// This class wraps a Window object and provides the IMapDocumentWindow interface.
    /// </summary>
    class MapDocumentWindow : IMapDocumentWindow
    {
        private Window window = null;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="window">Window to wrap.</param>
        internal MapDocumentWindow( Window window )
        {
            this.window = window;
        }

        /// <summary>
        /// Gets or sets the size of the document window.
        /// </summary>
        public Size Size 
        {
            get
            {
                System.Windows.Size size = window.DeviceIndependentSize;
                // Casting to int truncates the device-independent size toward zero.
                return new Size( (int) size.Width, (int) window.DeviceIndependentSize.Height );
            }
            set
            {
                window.DeviceIndependentSize = new System.Windows.Size((double) value.Width, (double) value.Height);
            }
        }

        /// <summary>
        /// Gets or sets the current state of the document window.
        /// </summary>
        public State State
        {
            get
            {
                Window.State state = window.WindowState;
                switch (state)
                {
                    case Window.State.Maximized:
                        return State.Maximized;
                    case Window.State.Minimized:
                        return State.Minimized;
                    // Any host state other than maximized or minimized is reported as restored.
                    default:
                        return State.Restored;
                }
            }
            set
            {
                switch (value)
                {
                    case State.Maximized:
                        window.WindowState = Window.State.Maximized;
                        break;
                    case State.Minimized:
                        window.WindowState = Window.State.Minimized;
                        break;
                    // Restored maps to the host's Normal state; other values leave the window
                    // unchanged.
                    case State.Restored:
                        window.WindowState = Window.State.Normal;
                        break;
                }
            }
        }

        /// <summary>
        /// Gets or sets the location of the document window.
        /// </summary>
        public Point Location
        {
            get
            {
                System.Windows.Point location = window.DeviceIndependentLocation;
                // Coordinates are truncated toward zero like the size.
                return new Point((int)location.X, (int)window.DeviceIndependentLocation.Y);
            }
            set
            {
                window.DeviceIndependentLocation = new System.Windows.Point((double) value.X, (double) value.Y);
            }
        } 
    }

    /// <summary>
    /// This class wraps a Document object and provides the IMapDocument interface.
    /// </summary>
    class MapDocument : IMapDocument
    {
        private Autodesk.AutoCAD.ApplicationServices.Document document;
        private MapDocumentWindow window;

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="document">Document to wrap.</param>
        internal MapDocument( Autodesk.AutoCAD.ApplicationServices.Document document )
        {
           this.document = document;
           // The window wrapper is made once per wrapper object, so it refers to the document's
           // window at construction.
           window = new MapDocumentWindow(this.document.Window);
        }

        /// <summary>
        /// Executes a specified command in the document.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="activeInternalDoc">Passed on as the activate flag of the host call.</param>
        public void SendStringToExecute(string command, bool activeInternalDoc)
        {
            // Send the command to AutoCAD
            this.document.SendStringToExecute( command, activeInternalDoc, false, false );
        }

        /// <summary>
        /// Gets the document window.
        /// </summary>
        public IMapDocumentWindow Window
        {
            get
            {
                return window;
            }
        }
        
        /// <summary>
        /// Gets the document name.
        /// </summary>
        public string Name
        {
            get
            {
                return document.Name;
            }
        }

        internal Autodesk.AutoCAD.ApplicationServices.Document Document
        {
            get
            {
                return document;
            }
        }
    }

    /// <summary>
    /// The AutoCAD implementation of IMapDocumentService.
    /// </summary>
    internal class MapDocumentService : IMapDocumentService
    {
        /// <summary>
        /// Register this service with the Application object.
        /// </summary>
        /// <param name="application">The Application object instance.</param>
        internal static void RegisterService(Autodesk.Map.IM.Forms.Application application)
        {
            IMapDocumentService mapDocumentService = new MapDocumentService();
            application.Services.RegisterService(mapDocumentService);
        }

        /// <summary>
        /// Unregister this service with the Application object.
        /// </summary>
        /// <param name="application">The Application object instance.</param>
        internal static void UnregisterService(Autodesk.Map.IM.Forms.Application application)
        {
            // Lookup by concrete type, so a different IMapDocumentService implementation is never
            // removed here.
            MapDocumentService mapDocumentService = application.Services.GetService<MapDocumentService>();
            if (mapDocumentService != null)
            {
                application.Services.DeregisterService(mapDocumentService);
            }
        }

        #region IMapDocumentService Members

        /// <summary>
        /// Returns true when the AutoCAD application is quiescent.
        /// </summary>
        public bool IsQuiescent 
        {
            get
            {
                return AcadApp.IsQuiescent;
            }
        }



        /// <summary>
        /// Gets or sets the active document.
        /// </summary>
        public IMapDocument ActiveDocument 
        {
            get
            {
                if (AcadApp.DocumentManager.MdiActiveDocument == null)
                {
                    return null;
                }
                else
                {
                    // A new wrapper is returned on every read, so two reads do not give the same
                    // object even for the same document.
                    return new MapDocument(AcadApp.DocumentManager.MdiActiveDocument);
                }
            }
            set
            {
                // Only values made by this service can be assigned; any other IMapDocument fails
                // the cast, and null fails on the Document access.
                Autodesk.AutoCAD.ApplicationServices.Document acDoc = ((MapDocument)value).Document;
                // Assigning only when different avoids activating a document that is already
                // active.
                if (acDoc != AcadApp.DocumentManager.MdiActiveDocument)
                {
                    AcadApp.DocumentManager.MdiActiveDocument = acDoc;
                }
            }
        }

        #endregion

        #region IService Members

        /// <summary>
        /// Always returns false.
        /// </summary>
        /// <param name="service">Service to check for compatibility.</param>
        /// <returns>False to indicate incompatibility.</returns>
        public bool IsCompatible(IService service)
        {
            // There can be only one document service at a time. Any attempt to register another one will signal the user
            // that they already have a document service active.
            return false;
        }

        /// <summary>
        /// Ignored in this implementation; there are no other services to examine.
        /// </summary>
        public void RegisterRequiredServices()
        {
            // Do nothing - no additional services are required
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Ignored in this implementation.
        /// </summary>
        public void Dispose()
        {
            // Do nothing - no resources to dispose
        }

        #endregion
    }
}
