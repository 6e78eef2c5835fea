// Stand-in for the map platform's handler of a plug-in's parameter change.
namespace Autodesk.Gis.Map.DataConnect.Plugins
{
    public delegate void ParameterValueChangedEventHandler(object sender, ParameterValueChangedEventArgs e);
}
