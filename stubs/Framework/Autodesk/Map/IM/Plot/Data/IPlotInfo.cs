// Stand-in for the framework's plot output settings: plotter, paper, orientation, margins and file output.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotInfo
    {
        string PlotterName { get; }

        string PaperName { get; }

        bool IsLandscape { get; }

        double? PlotMarginOffsetX { get; }

        double? PlotMarginOffsetY { get; }

        bool PlotToFileActive { get; }

        string PlotToFileName { get; }

        bool PlotToFileOverwrite { get; }
    }
}
