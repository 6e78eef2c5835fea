// Stand-in for the framework's plot: one sheet made from a template.
namespace Autodesk.Map.IM.Plot.Data
{
    public class PlotInstance : PlotBase, IPlot
    {
        internal PlotInstance(PlotLibrary library, PlotGroup group, string name, bool temporary)
            : base(library, group, name)
        {
            IsTemporary = temporary;
        }

        public bool IsTemporary { get; }
    }
}
