// Stand-in for the CAD host's rich control tooltip: holds the content a control shows as its tooltip.
namespace Autodesk.Internal.Windows
{
    public class ControlToolTip
    {
        public object Content { get; set; }
    }
}
