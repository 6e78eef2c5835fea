using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Autodesk.Gis.Map.DataConnect.UI;
using Autodesk.Gis.Map.Platform;
using Host = CadHost.Host;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Tests.ArcGISDataConnect
{
    /// <summary>
    /// The data connect palette as the host runs it (MAPCONNECT in a new drawing); a provider's page hosts the outside
    /// plug-in that the palette loaded from Map/Plugins/DataConnect for that provider.
    /// </summary>
    internal sealed class DataConnectPalette : IDisposable
    {
        public DataConnectPalette()
        {
            Host.Load(typeof(DataConnectExtApp).Assembly);
            Drawing = CoreApplication.DocumentManager.Add(null);
            Run("MAPCONNECT");
        }

        public Autodesk.AutoCAD.ApplicationServices.Document Drawing { get; }

        public AcMapFeatureSourceManager Sources => AcMapFeatureSourceManager.GetInstance(Drawing.Database);

        public static void Run(string input)
        {
            TextWriter output = Host.Out;
            Host.Out = new StringWriter();
            Host.Run(new StringReader(input + "\n"));
            Host.Out = output;
        }

        private static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);

        /// <summary>Selects the provider's node as a click does and gives the plug-in host of the page that follows.</summary>
        public HostConnectionControl Page(string provider)
        {
            var tree = (TreeView)Field(DataConnectExtApp.DataConnectUI, "treeViewDataSources");
            tree.SelectedNode = null;
            tree.SelectedNode = tree.Nodes.Cast<TreeNode>().Single(n => n.Name == provider);
            var page = (ConnectionAddControl)((Panel)Field(DataConnectExtApp.DataConnectUI, "panelMain")).Controls[0];
            return (HostConnectionControl)page.panelPluginControl.Controls[0];
        }

        /// <summary>Clicks the page's Connect button and lets the palette's queued work run.</summary>
        public static void Connect(HostConnectionControl page)
        {
            typeof(HostConnectionControl).GetMethod("buttonConnect_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { page, EventArgs.Empty });
            Run(string.Empty);
        }

        /// <summary>Calls a control's private event handler, as its control's event would.</summary>
        public static void Raise(object control, string handler)
        {
            try
            {
                control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { null, EventArgs.Empty });
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public void Dispose()
        {
            Run("MAPCONNECTHIDE");
        }
    }
}
