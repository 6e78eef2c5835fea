// Stand-in for the framework's older viewport type: named only by obsolete event arguments.
namespace Autodesk.Map.IM.Data.Sys
{
    public class Viewport
    {
    }
}
