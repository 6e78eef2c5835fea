// Stand-in for the framework's docked dialog frames of the application's desktop; docking in and out changes nothing here.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class DockInCollection
    {
        public void DockIn(DialogDesktop desktop)
        {
        }

        public void DockOutAll()
        {
        }
    }
}
