// Stand-in for the CAD host's selected subentity of an entity.
namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectedSubObject
    {
        public SelectedSubObject(int index)
        {
            Index = index;
        }

        /// <summary>The subentity's index within its entity.</summary>
        public int Index { get; }
    }
}
