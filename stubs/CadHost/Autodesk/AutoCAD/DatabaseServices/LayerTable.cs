// Stand-in for the CAD host's layer table of a drawing; usage data marks the layers entities are on.
using System.Linq;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class LayerTable : SymbolTable
    {
        /// <summary>Marks each layer used when an entity of the drawing lies on it (or it is layer 0 or the current layer).</summary>
        public void GenerateUsageData()
        {
            var used = new System.Collections.Generic.HashSet<ObjectId>(Database.Objects.OfType<Entity>().Where(e => !e.IsErased).Select(e => e.LayerId));
            foreach (ObjectId id in this)
            {
                var layer = (LayerTableRecord)id.GetObject(OpenMode.ForRead);
                layer.IsUsed = used.Contains(id) || id == Database.LayerZero || id == Database.Clayer;
            }
        }
    }
}
