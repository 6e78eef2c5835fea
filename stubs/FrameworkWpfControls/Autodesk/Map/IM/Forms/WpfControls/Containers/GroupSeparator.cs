// Stand-in for the framework's group separator: a titled line between groups of controls.
using System.Windows.Controls;

namespace Autodesk.Map.IM.Forms.WpfControls.Containers
{
    public class GroupSeparator : HeaderedContentControl
    {
    }
}
