// Stand-in for the map platform's outside browse-schema plug-in contract: a control that shows a feature source's classes.
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.Plugins
{
    public interface IDataConnectBrowseFeatureSourcePlugin
    {
        void Attach(IDataConnectPluginHost host);

        void Detach();

        /// <summary>Shows the classes of the feature source, which the provider connects.</summary>
        void Initialize(string providerName, string featureSourceName);

        UserControl ClientControl { get; }
    }
}
