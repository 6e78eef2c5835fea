// Stand-in for the CAD host's registered application (the name extended data is written under).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class RegAppTableRecord : SymbolTableRecord
    {
    }
}
