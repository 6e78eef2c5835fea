// Stand-in for the CAD host's named record of a symbol table.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class SymbolTableRecord : DBObject
    {
        public string Name { get; set; }
    }
}
