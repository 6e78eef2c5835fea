// Stand-in for the survey API's handler that may cancel a change before it is applied.
namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    public delegate void OnPropertyChangedEventHandler(object sender, System.ComponentModel.CancelEventArgs e);
}
