// Stand-in for the framework's plot entity: a plot, plot template or map place holder, stored as a feature.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotEntity
    {
        Feature Feature { get; }

        IPlotConnection Connection { get; }
    }
}
