// Stand-in for the framework's highlight modes of the map.
namespace Autodesk.Map.IM.Utilities.DisplayManager
{
    public enum HighlightModes
    {
        Primary,
    }
}
