// Stand-in for the CAD host's drawable entity.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Entity : DBObject
    {
    }
}
