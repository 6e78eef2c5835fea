// Stand-in for the plot components' control showing the plot settings (plotter, paper, scale) of a plot in a form dialog.
namespace Autodesk.Map.IM.Plot.Components
{
    public class PltSettingsControl : Autodesk.Map.IM.Plot.Forms.FrmPlotSettingControl
    {
    }
}
