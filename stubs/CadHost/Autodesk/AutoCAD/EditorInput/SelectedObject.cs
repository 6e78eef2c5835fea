// Stand-in for the CAD host's selected object: an entity id and, when only parts were picked, its subentities.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectedObject
    {
        private readonly SelectedSubObject[] subentities;

        public SelectedObject(ObjectId id, SelectedSubObject[] subentities)
        {
            ObjectId = id;
            this.subentities = subentities;
        }

        public ObjectId ObjectId { get; }

        /// <summary>The picked subentities, or null when the whole entity is selected.</summary>
        public SelectedSubObject[] GetSubentities() => subentities;
    }
}
