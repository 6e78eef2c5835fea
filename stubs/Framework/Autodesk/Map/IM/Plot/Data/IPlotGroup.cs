// Stand-in for the framework's plot group: a library group that makes template groups.
namespace Autodesk.Map.IM.Plot.Data
{
    public interface IPlotGroup : IPlotLibraryGroup
    {
        /// <summary>Makes a group for plot templates below this group (named after the templates when no name is given).</summary>
        IPlotGroup CreateTemplateGroup(string name);
    }
}
