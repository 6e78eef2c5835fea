// Stand-in for the framework's plot or plot template: paper cover, scale, rotation, output settings and map place holders.
using System.Collections.Generic;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotBase : IPlotEntity, IPlotLibraryItem
    {
        /// <summary>The map place holders, by draw index (0 is the plot's cover map).</summary>
        ICollection<IPlotMap> Maps { get; }

        /// <summary>The map place holder that is the plot's main map; null when none is.</summary>
        IPlotMap MainMap { get; }

        /// <summary>The area the paper covers in model space (first corner first).</summary>
        Polygon PaperCover { get; }

        Scale PlotScale { get; }

        /// <summary>The turn of the paper, in the document's angle unit.</summary>
        double Rotation { get; }

        IPlotInfo PlotInfo { get; }

        /// <summary>Whether the plot is being edited or rendered.</summary>
        bool InUse { get; set; }

        /// <summary>Reads the plot's values again.</summary>
        void Refresh();
    }
}
