// Stand-in for the framework's fly-in panel of a document's desktop.
namespace Autodesk.Map.IM.Forms.Desktop
{
    public class FlyIn
    {
        public bool Visible { get; set; }
    }
}
