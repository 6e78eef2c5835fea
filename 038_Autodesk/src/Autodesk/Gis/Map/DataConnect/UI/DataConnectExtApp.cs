using System;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;
using Autodesk.Gis.Map.HiPPI;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    ///<summary>
    /// The UIApplicationType Extension application. Used to show the DataConnect Palette
    ///</summary>
    public partial class DataConnectExtApp : IExtensionApplication
    {
        //PaletteSet to create
        private static PaletteSet m_ps = null;

        //UserControl to create for library palette
        private static AcMapDataConnectUI m_dataConnectUIControl = null;

        /// <summary>
        /// Stays true until MAPCONNECT has run once on an existing palette set, so the first-show
        /// layout runs only once.
        /// </summary>
        private static bool bFirstShowing = true;
        /// <summary>
        /// Both DPI scales are read once, at type initialisation, for IntPtr.Zero; later monitor or
        /// DPI changes are not picked up.
        /// </summary>
        private static double dpiXScale = HiDpi.GetMonitorDpiXScale(IntPtr.Zero);
        private static double dpiYScale = HiDpi.GetMonitorDpiYScale(IntPtr.Zero);

        #region IExtensionApplication Members
        /// <summary>
        /// When the application loads: creates the palette set with the data connect page, which follows the
        /// set's showing and hiding and works off its queued tree events when the application is idle.
        /// </summary>
        public virtual void Initialize()
        {
            m_dataConnectUIControl = new AcMapDataConnectUI();
            string name = ResourceMgr.Instance.GetString("AcMapDataConnectUI.PaletteSet.Name");
            m_ps = new PaletteSet(name, "MAPCONNECT", new Guid("5B3C6F0E-2D7A-4C41-9B1E-0D6A3F2E8C57"));
            m_ps.Style = PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowCloseButton;
            m_ps.Add(name, m_dataConnectUIControl);
            m_ps.StateChanged += m_dataConnectUIControl.PaletteSetStateEventHandler;
            m_dataConnectUIControl.RegisterApplicationIdleHandler();
        }

        /// <summary>
        /// When Mapins or ObjectDBX Unloaded from AutoCAD, we can unload our dll.
        /// </summary>
        public virtual unsafe void Terminate()
        {
            // This only drops the references; the palette set is not disposed here.
            m_dataConnectUIControl = null;
            m_ps = null;

            // The module is unloaded only when Module1.DemandLoaded is set. Its name is read from a char
            // pointer, which is why the method is unsafe.
            if (Module1.DemandLoaded)
            {
                char* moduleNameChars = Module1.DemandLoadedModuleName;

                string moduleName = new string(moduleNameChars);

                // Checking first avoids asking the linker to unload a module that is not loaded.
                if (SystemObjects.DynamicLinker.IsModuleLoaded(moduleName))
                {
                    SystemObjects.DynamicLinker.UnloadModule(moduleName, true);
                }
            }
        }

        /// <summary>
        /// AutoCAD command to create and show DataConnect Palette
        /// </summary>
        [CommandMethod("MAPCONNECT")]
        public static void MapDataConnectCmd()
        {
            // The command never creates the palette set; with none created it does nothing.
            if (m_ps != null)
            {
                if (!m_ps.Visible)
                {
                    m_ps.Visible = true;
                }
                if (m_ps.RolledUp == true)
                {
                    m_ps.RolledUp = false;
                }
                // On the first show the palette is undocked and nudged up one pixel, then down
                // two, for example 400x300 to 401x301 to 399x299. This forces two size changes and
                // ends one pixel smaller each way.
                if (bFirstShowing)
                {
                    m_ps.Dock = DockSides.None;

                    Size ChangeSize = m_ps.Size;
                    ChangeSize.Width += 1;
                    ChangeSize.Height += 1;
                    m_ps.Size = ChangeSize;
                    ChangeSize.Width -= 2;
                    ChangeSize.Height -= 2;
                    m_ps.Size = ChangeSize;

                    // The minimum is 650x550 scaled by DPI; at a scale of 1.5 that is 975x825.
                    Size OriginalMinimumSize = new Size(Convert.ToInt32(dpiXScale * 650), Convert.ToInt32(dpiYScale * 550));
                    m_ps.MinimumSize = OriginalMinimumSize;
                    bFirstShowing = false;
                }
            }
        }

        /// <summary>
        /// AutoCAD command for adding a feature source and opening the form.
        /// </summary>
        [CommandMethod("+MAPCONNECT")]
        public static void MapDataConnectDataCmd()
        {
            if (null != m_ps)
            {
                Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
                // This stays null when the prompt is cancelled; the palette is still shown, but
                // nothing is selected.
                String featureSourceString = null;
                PromptResult Prompt =
                    ed.GetString(UIRes.ResourceMgr.Instance.GetString("AcMapDataConnectUI.FeatureSource.Prompt"));
                if (Prompt.Status == PromptStatus.OK)
                {
                    featureSourceString = Prompt.StringResult;
                }

                // The palette is shown before the source is posted, so the selection is visible.
                MapDataConnectCmd(); // Make sure the palette is open so you see the feature source.

                if (!String.IsNullOrEmpty(featureSourceString))
                {
                    m_dataConnectUIControl?.PostSelectFeatureSource(featureSourceString, false);
                }
            }
        }

        /// <summary>
        /// AutoCAD command to hide DataConnect Palette
        /// </summary>
        [CommandMethod("MAPCONNECTHIDE")]
        public static void MapDataConnectHideCmd()
        {
            if (m_ps != null)
            {
                m_ps.Visible = false;
            }
        }
        #endregion

        /// <summary>
        /// Gets the paletteset.
        /// </summary>
        public static PaletteSet PaletteSet
        {
            get
            {
                return m_ps;
            }
        }

        /// <summary>
        /// Gets the DataConnect UI instance
        /// </summary>
        public static AcMapDataConnectUI DataConnectUI
        {
            get
            {
                return m_dataConnectUIControl;
            }
        }
    }
}
