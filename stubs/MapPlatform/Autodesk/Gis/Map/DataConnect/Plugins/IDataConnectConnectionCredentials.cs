// Stand-in for the map platform's contract of an outside connection plug-in that takes a password: which parameter holds it.
namespace Autodesk.Gis.Map.DataConnect.Plugins
{
    public interface IDataConnectConnectionCredentials
    {
        string PasswordParameterName { get; }
    }
}
