/*
 * Manages one AutoCAD palette set holding a search palette per document of the bound Map
 * application. The TBFeatureSearch command creates the set on first use, binds to the active
 * application and shows the set; after that it only toggles visibility. TBFeatureSearchClose
 * unbinds and disposes the set. While bound, workspace and metadata events rebuild the palettes,
 * document activation brings the matching palette forward through a name-to-index map, and an
 * application switch moves the binding. All state is static and shared by both commands and every
 * handler.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Map.IM.FeatureSearch.Properties;
using Autodesk.AutoCAD.Windows;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Forms.Events;
using System.Collections.Generic;

namespace Autodesk.Map.IM.FeatureSearch
{
    public static class ToolPalette
    {
        const string ToolCommand = "TBFeatureSearch";

        const string ToolCommandClose = "TBFeatureSearchClose";

        /// <summary>
        /// Null until the first TBFeatureSearch and again after TBFeatureSearchClose; InitDocuments
        /// and ActivateDocument use it without a null check.
        /// </summary>
        private static PaletteSet paletteSet;
        /// <summary>
        /// Maps each palette's name to its position in the set, in the order InitDocuments added
        /// them.
        /// </summary>
        private static Dictionary<string, int> palettes;
        /// <summary>
        /// Application whose workspace and unload events are currently hooked, or null when none is
        /// bound.
        /// </summary>
        private static Application activeApplication;

        /// <summary>
        /// Called from the extension's Initialize; TearDown removes the same handler.
        /// </summary>
        public static void Initialize()
        {
            Application.ApplicationActivated += ApplicationActivated;
        }

        public static void TearDown()
        {
            Application.ApplicationActivated -= ApplicationActivated;
        }

        /// <summary>
        /// The first run creates the set, binds to the active application if there is one and shows
        /// the set; later runs only toggle visibility.
        /// </summary>
        [CommandMethod(ToolCommand)]
        public static void OpenFeatureSearch()
        {
            if (paletteSet == null)
            {
                CreatePaletteSet();

                // Get reference of active application
                Application application = Application.Active;
                if (!ReferenceEquals(null, application))
                {
                    activeApplication = application;
                    RegisterEvents(application);
                    InitDocuments(application);
                }
                paletteSet.Visible = true;
                return;
            }
            paletteSet.Visible = !paletteSet.Visible;
        }

        /// <summary>
        /// Documents and events are released before the set is disposed, because ClearDocuments
        /// returns early once the set is disposed.
        /// </summary>
        [CommandMethod(ToolCommandClose, CommandFlags.Session)]
        public static void CloseFeatureSearch()
        {
            if (paletteSet == null || paletteSet.IsDisposed) return;

            // Get reference of active application 
            Application application = activeApplication;

            if (!ReferenceEquals(null, application))
            {
                ClearDocuments(application);
                UnregisterEvents(application);

                activeApplication = null;
            }
            DisposePaletteSet();
        }

        /// <summary>
        /// Acts only after the set exists. Switching applications moves palettes and event hooks
        /// from the old application to the new one, and reactivating the bound application does
        /// nothing.
        /// </summary>
        private static void ApplicationActivated(object sender, ApplicationActivatedEventArgs e)
        {
            if (!ReferenceEquals(null, paletteSet))
            {
                // check active application 
                Application newactiveapplication = e.ActiveApplication;
                if (!ReferenceEquals(activeApplication, newactiveapplication))
                {
                    Application application = activeApplication;
                    if (!ReferenceEquals(null, application))
                    {
                        ClearDocuments(application);
                        UnregisterEvents(application);

                        activeApplication = null;
                    }
                    if (!ReferenceEquals(null, newactiveapplication))
                    {
                        activeApplication = newactiveapplication;
                        RegisterEvents(newactiveapplication);
                        InitDocuments(newactiveapplication);
                    }
                }
            }
        }

        /// <summary>
        /// Ignores the unloading of any application other than the bound one.
        /// </summary>
        private static void ApplicationUnloading(object sender, EventArgs e)
        {
            Application application = (Application) sender;
            if (ReferenceEquals(activeApplication, application))
            {
                activeApplication = null;
                UnregisterEvents(application);
                ClearDocuments(application);
            }
        }

        /// <summary>
        /// Workspace open, workspace refresh and metadata-load events all rebuild every palette of
        /// the sender's application.
        /// </summary>
        private static void WorkspaceOpened(object sender, EventArgs e)
        {
            InitDocuments((Application) sender);
        }

        private static void WorkspaceRefreshed(object sender, EventArgs e)
        {
            InitDocuments((Application) sender);
        }

        private static void WorkspaceClose(object sender, System.EventArgs e)
        {
            ClearDocuments((Application) sender);
        }

        private static void DocumentActivated(object sender, EventArgs e)
        {
            ActivateDocument((Document) sender);
        }

        private static void DocumentMetaTablesLoaded(object sender, System.EventArgs e)
        {
            Document document = ((Data.TBConnection)sender).GetDocument();
            InitDocuments(document.Application);
        }

        #region Private Method
        /// <summary>
        /// Every handler added here is removed by UnregisterEvents, so the two lists must stay
        /// identical or a handler stays attached.
        /// </summary>
        private static void RegisterEvents(Application application)
        {
            application.WorkspaceOpened += WorkspaceOpened;
            application.WorkspaceClose += WorkspaceClose;
            application.WorkspaceRefreshed += WorkspaceRefreshed;
            application.Unload += ApplicationUnloading;
        }

        private static void UnregisterEvents(Application application)
        {
            application.WorkspaceOpened -= WorkspaceOpened;
            application.WorkspaceClose -= WorkspaceClose;
            application.WorkspaceRefreshed -= WorkspaceRefreshed;
            application.Unload -= ApplicationUnloading;
        }

        private static void CreatePaletteSet()
        {
            PaletteSet ps = new PaletteSet(Resources.PaletteSetTitle, ToolCommand, AssemblyGuid);
            ps.Style = PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton | PaletteSetStyles.NameEditable;
            paletteSet = ps;
        }

        /// <summary>
        /// Closes, hides and disposes the set, then clears the field so the next TBFeatureSearch
        /// builds a new set.
        /// </summary>
        private static void DisposePaletteSet()
        {
            paletteSet.Close();
            paletteSet.Visible = false;
            paletteSet.Dispose();
            paletteSet = null;
        }

        /// <summary>
        /// Clears old palettes and handlers first so that repeated workspace or metadata events do
        /// not add duplicates. It then adds one palette per document and activates the palette of
        /// the active document.
        /// </summary>
        private static void InitDocuments(Application application)
        {
            ClearDocuments(application);
            palettes = new Dictionary<string, int>();

            int indexCounter = 0;
            foreach (Document document in application.Documents)
            {
                ToolPaletteControl control = new ToolPaletteControl();
                control.Document = document;
                Palette pal = paletteSet.Add(document.Name, control);
                // Indexes follow insertion order, so documents A and B map to 0 and 1; two
                // palettes with the same name make Dictionary.Add throw.
                palettes.Add(pal.Name, indexCounter++);
                document.Activated += DocumentActivated;
                document.Connection.MetaTablesLoaded += DocumentMetaTablesLoaded;
            }

            ActivateDocument(application.Documents.Active);
        }

        /// <summary>
        /// Nothing happens, including the unhooking of document events, when the set is missing,
        /// disposed or empty.
        /// </summary>
        private static void ClearDocuments(Application application)
        {
            if (paletteSet == null || paletteSet.IsDisposed) return;
            if (paletteSet.Count == 0) return;

            foreach (Document document in application.Documents)
            {
                // Each removal shifts the remaining palettes down, so removing index 0 once per
                // document empties the set; a document added since the last build has no palette.
                if (paletteSet.Count > 0) paletteSet.Remove(0);
                document.Activated -= DocumentActivated;
                document.Connection.MetaTablesLoaded -= DocumentMetaTablesLoaded;
            }
            if (palettes != null)
            {
                palettes.Clear();
            }
        }

        /// <summary>
        /// A null document is ignored; otherwise the palette is looked up by document name, which
        /// must match the name it was added under.
        /// </summary>
        private static void ActivateDocument(Document document)
        {
            if (document != null)
            {
                paletteSet.Activate(palettes[document.Name]);
            }
        }

        /// <summary>
        /// GUID taken from the assembly's GuidAttribute, or Guid.Empty when the attribute is
        /// absent.
        /// </summary>
        private static Guid AssemblyGuid
        {
            get
            {
                Guid guid = Guid.Empty;
                object[] attr = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
                if ((attr != null) && (attr.Length > 0))
                {
                    guid = new Guid(((GuidAttribute) attr[0]).Value);
                }
                return guid;
            }
        }
        #endregion
    }
}
