// Stand-in for the CAD host's block definition: a named record of the block table and the entities appended to it.
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class BlockTableRecord : SymbolTableRecord
    {
        public const string ModelSpace = "*Model_Space";

        private readonly List<ObjectId> entities = new List<ObjectId>();

        /// <summary>Adds the entity to the record's database and to the block.</summary>
        public ObjectId AppendEntity(Entity entity)
        {
            ObjectId id = Database.AddDBObject(entity);
            entities.Add(id);
            return id;
        }
    }
}
