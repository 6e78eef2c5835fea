// Stand-in for the CAD host's table of applications registered to write extended data.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class RegAppTable : SymbolTable
    {
    }
}
