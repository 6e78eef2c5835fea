// Stand-in for the CAD host's enumerator over a block's entity ids.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockTableRecordEnumerator
    {
    }
}
