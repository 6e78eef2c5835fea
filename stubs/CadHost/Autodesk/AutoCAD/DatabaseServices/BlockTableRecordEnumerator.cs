// Stand-in for the CAD host's enumerator over the entity ids of a block table record.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public sealed class BlockTableRecordEnumerator : ObjectIdEnumerator
    {
        internal BlockTableRecordEnumerator(ObjectId[] ids)
            : base(ids)
        {
        }
    }
}
