// Stand-in for the map platform's outside connection plug-in contract: a control that edits a provider's connection parameters.
using System.Windows.Forms;

namespace Autodesk.Gis.Map.DataConnect.Plugins
{
    public interface IDataConnectConnectionPlugin
    {
        void Attach(IDataConnectPluginHost host);

        void Detach();

        void Initialize(string providerName);

        UserControl ClientControl { get; }

        string[] ConnectionParameterNames { get; }

        string GetConnectionParameter(string name);

        void SetConnectionParameter(string name, string value);

        void SetConnectionParametersToDefaults();

        bool ConnectionParametersValid { get; }

        event ParameterValueChangedEventHandler ParameterValueChangedEvent;
    }
}
