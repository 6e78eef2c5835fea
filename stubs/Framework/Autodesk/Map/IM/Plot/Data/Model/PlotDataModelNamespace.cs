// Stand-in for the framework's Autodesk.Map.IM.Plot.Data.Model namespace: parts 016 and 041 import it but call none of its types.
namespace Autodesk.Map.IM.Plot.Data.Model
{
    /// <summary>
    /// Holds the namespace in the framework assembly so that its imports resolve; it has no members.
    /// </summary>
    internal static class PlotDataModelNamespace
    {
    }
}
