// Stand-in for the framework's dialog window frame: docked into the application's desktop or floating.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class DialogDesktop
    {
        public bool IsDockedIn { get; internal set; }
    }
}
