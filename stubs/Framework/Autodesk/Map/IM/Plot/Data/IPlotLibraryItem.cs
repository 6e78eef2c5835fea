// Stand-in for the framework's item of the plot library (group, template or plot).
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotLibraryItem
    {
        string Name { get; }

        /// <summary>The group holding the item; null for the root group.</summary>
        IPlotLibraryGroup ParentGroup { get; }
    }
}
