// Stand-in for the CAD host's paper space layout with its plot settings.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Layout
    {
    }
}
