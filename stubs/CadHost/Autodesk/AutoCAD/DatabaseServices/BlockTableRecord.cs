// Stand-in for the CAD host's block definition: a named record of the block table holding entities (model space, a layout's paper space, or a block).
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockTableRecord : SymbolTableRecord, IEnumerable<ObjectId>
    {
        public const string ModelSpace = "*Model_Space";

        public const string PaperSpace = "*Paper_Space";

        private readonly List<ObjectId> entities = new List<ObjectId>();
        private ObjectId drawOrderTableId;

        /// <summary>The id of the layout this block is the space of; null for a block.</summary>
        public ObjectId LayoutId { get; set; }

        public bool IsLayout => !LayoutId.IsNull || Name == ModelSpace || (Name ?? string.Empty).StartsWith(PaperSpace, System.StringComparison.OrdinalIgnoreCase);

        public UnitsValue Units { get; set; }

        /// <summary>Adds the entity to the drawing and to this block.</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            ObjectId id = Database.AddDBObject(entity);
            entity.BlockId = ObjectId;
            entities.Add(id);
            return id;
        }

        /// <summary>The ids of the block references (in any block of the drawing) that insert this block.</summary>
        public ObjectIdCollection GetBlockReferenceIds(bool directOnly, bool forceValidity)
        {
            var ids = new ObjectIdCollection();
            foreach (BlockReference reference in Database.Objects.OfType<BlockReference>())
            {
                if (reference.BlockTableRecord == ObjectId && !reference.IsErased)
                    ids.Add(reference.ObjectId);
            }
            return ids;
        }

        /// <summary>The draw order of the block's entities, made when first asked for.</summary>
        public ObjectId DrawOrderTableId
        {
            get
            {
                if (drawOrderTableId.IsNull)
                    drawOrderTableId = Database.AddDBObject(new DrawOrderTable(this));
                return drawOrderTableId;
            }
        }

        internal IList<ObjectId> Entities => entities;

        /// <summary>Enumerates the ids of the block's entities that are not erased.</summary>
        public BlockTableRecordEnumerator GetEnumerator() => new BlockTableRecordEnumerator(entities.FindAll(id => !id.IsErased).ToArray());

        IEnumerator<ObjectId> IEnumerable<ObjectId>.GetEnumerator() => GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
