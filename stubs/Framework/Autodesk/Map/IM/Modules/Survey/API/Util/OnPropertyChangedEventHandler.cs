// Stand-in for OnPropertyChangedEventHandler.
namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    public delegate void OnPropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e);
}
