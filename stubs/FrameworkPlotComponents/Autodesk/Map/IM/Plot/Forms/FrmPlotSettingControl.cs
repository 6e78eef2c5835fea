// Stand-in for the framework's form control type that shows the plot settings (plotter, paper, scale) of a plot's form dialog; the plot extension registers its implementation.
using System.Windows.Forms;

namespace Autodesk.Map.IM.Plot.Forms
{
    public class FrmPlotSettingControl : UserControl
    {
    }
}
