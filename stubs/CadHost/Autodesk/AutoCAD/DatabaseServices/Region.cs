// Stand-in for the CAD host's region entity.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Region
    {
    }
}
