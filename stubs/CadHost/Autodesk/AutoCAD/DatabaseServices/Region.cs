// Stand-in for the CAD host's region entity (a closed planar area).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Region : Entity
    {
    }
}
