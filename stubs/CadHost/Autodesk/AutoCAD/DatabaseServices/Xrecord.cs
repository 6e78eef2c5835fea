// Stand-in for the CAD host's extension record.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Xrecord
    {
    }
}
