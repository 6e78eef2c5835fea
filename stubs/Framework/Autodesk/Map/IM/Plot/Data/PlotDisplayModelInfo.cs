// Stand-in for the framework's display model setting of a map place holder.
namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotDisplayModelInfo : IPlotDisplayModelInfo
    {
        public PlotDisplayModelInfo(string displayModel, string displayModelMap)
        {
            DisplayModel = displayModel;
            DisplayModelMap = displayModelMap;
        }

        public string DisplayModel { get; }

        public string DisplayModelMap { get; }
    }
}
