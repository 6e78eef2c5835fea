// Stand-in for the CAD host's enumerator over a symbol table's ids.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class SymbolTableEnumerator
    {
    }
}
