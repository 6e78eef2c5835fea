// Stand-in for the framework's fly-in panel of a document's desktop: a user control, shown or hidden.
using System.Windows.Forms;

namespace Autodesk.Map.IM.Forms.Desktop
{
    public class FlyIn : UserControl
    {
    }
}
