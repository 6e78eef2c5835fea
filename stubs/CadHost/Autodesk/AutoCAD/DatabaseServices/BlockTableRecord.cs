// Stand-in for the CAD host's block definition: a named record of the block table.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockTableRecord : SymbolTableRecord
    {
    }
}
