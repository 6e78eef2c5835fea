// Stand-in for the framework's form dialog of an application: visible or closed, in its own window frame.
namespace Autodesk.Map.IM.Forms
{
    public class Dialog
    {
        public bool Visible { get; set; } = true;

        public Desktop.DialogDesktop Desktop { get; } = new Desktop.DialogDesktop();

        public void Close()
        {
            Visible = false;
        }
    }
}
