// Stand-in for the framework's plot output settings: kept as set.
namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotOutputInfo : IPlotInfo
    {
        public string PlotterName { get; set; }

        public string PaperName { get; set; }

        public bool IsLandscape { get; set; }

        public double? PlotMarginOffsetX { get; set; }

        public double? PlotMarginOffsetY { get; set; }

        public bool PlotToFileActive { get; set; }

        public string PlotToFileName { get; set; }

        public bool PlotToFileOverwrite { get; set; }

        internal PlotOutputInfo Copy() => (PlotOutputInfo)MemberwiseClone();
    }
}
