// Stand-in for the map platform's host of an outside data connect plug-in: the host application and parameter notes.
namespace Autodesk.Gis.Map.DataConnect.Plugins
{
    public interface IDataConnectPluginHost
    {
        object HostApplication { get; }

        void ParameterValueChanged(object objSrc);
    }
}
