// Stand-in for the CAD host's extension record: a dictionary entry (with extended data like any object).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Xrecord : DBObject
    {
    }
}
