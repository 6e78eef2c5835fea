using System.Windows.Forms;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// The tooltip that the map's panels attach to their controls.
    /// </summary>
    public class ControlToolTip : ToolTip
    {
    }
}
