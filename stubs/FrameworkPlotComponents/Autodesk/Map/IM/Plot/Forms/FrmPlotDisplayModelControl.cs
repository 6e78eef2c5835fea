// Stand-in for the framework's form control type that shows the display model of a map place holder in its form dialog; the plot extension registers its implementation.
using System.Windows.Forms;

namespace Autodesk.Map.IM.Plot.Forms
{
    public class FrmPlotDisplayModelControl : UserControl
    {
    }
}
