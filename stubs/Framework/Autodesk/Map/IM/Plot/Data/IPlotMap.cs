// Stand-in for the framework's map place holder of a plot: where on the paper it lies, which world area it shows, at which scale, with which display model.
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotMap : IPlotEntity
    {
        IPlotBase Parent { get; }

        /// <summary>The draw order index; 0 is the plot's cover map.</summary>
        long DrawIndex { get; }

        /// <summary>The place holder's area on the plot, in model space (first corner first, counter-clockwise).</summary>
        Polygon PlotCapture { get; }

        /// <summary>The world point shown at the first corner of the place holder.</summary>
        Point WorldCapture { get; }

        /// <summary>The turn of the map, in the document's angle unit.</summary>
        double Orientation { get; }

        Scale PlotMapScale { get; }

        /// <summary>The display model and map the place holder shows; null when none is set.</summary>
        IPlotDisplayModelInfo DisplayModel { get; }

        bool IsCaptureDefined(CaptureDefinitions definitions);

        bool IsMainMap();
    }
}
