// Stand-in for the CAD host's enumerator over the record ids of a symbol table.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public sealed class SymbolTableEnumerator : ObjectIdEnumerator
    {
        internal SymbolTableEnumerator(ObjectId[] ids)
            : base(ids)
        {
        }
    }
}
