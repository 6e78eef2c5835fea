// Stand-in for the CAD host's block table: the block definitions of a drawing.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockTable : SymbolTable
    {
    }
}
