// Stand-in for the framework's group of the plot library: it holds templates, plots and other groups.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotLibraryGroup : IPlotLibraryItem
    {
        ICollection<IPlotLibraryItem> Items { get; }
    }
}
