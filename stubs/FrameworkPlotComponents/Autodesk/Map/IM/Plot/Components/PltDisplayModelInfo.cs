// Stand-in for the plot components' control showing the display model of a map place holder in a form dialog.
namespace Autodesk.Map.IM.Plot.Components
{
    public class PltDisplayModelInfo : Autodesk.Map.IM.Plot.Forms.FrmPlotDisplayModelControl
    {
    }
}
