// Stand-in for the CAD host's draw order of a block's entities.
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DrawOrderTable : DBObject
    {
        private readonly BlockTableRecord block;

        internal DrawOrderTable(BlockTableRecord block)
        {
            this.block = block;
        }

        /// <summary>Draws the given entities in the given order, one after the other, where the first of them was drawn.</summary>
        public void SetRelativeDrawOrder(ObjectIdCollection ids)
        {
            var given = ids.Cast<ObjectId>().Where(block.Entities.Contains).ToList();
            if (given.Count == 0)
                return;
            int start = given.Min(id => block.Entities.IndexOf(id));
            foreach (ObjectId id in given)
                block.Entities.Remove(id);
            for (int i = 0; i < given.Count; i++)
                block.Entities.Insert(start + i, given[i]);
        }
    }
}
