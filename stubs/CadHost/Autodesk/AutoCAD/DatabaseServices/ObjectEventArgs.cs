// Stand-in for the CAD host's database object event data.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectEventArgs
    {
    }
}
