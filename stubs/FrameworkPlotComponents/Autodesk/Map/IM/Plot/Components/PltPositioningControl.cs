// Stand-in for the plot components' control showing the position of a plot or map place holder in a form dialog.
namespace Autodesk.Map.IM.Plot.Components
{
    public class PltPositioningControl : Autodesk.Map.IM.Plot.Forms.FrmPlotPositioningControl
    {
    }
}
