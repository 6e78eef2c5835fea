// Stand-in for the CAD host's database object: the base of everything a drawing holds; knows its database, id and handle.
using Autodesk.AutoCAD.GraphicsInterface;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class DBObject : Drawable
    {
        public Database Database { get; private set; }

        public ObjectId ObjectId { get; private set; }

        public Handle Handle => new Handle(ObjectId.OldIdPtr.ToInt64());

        public bool IsErased { get; private set; }

        /// <summary>Marks the object erased; it stays in memory under its id.</summary>
        public void Erase()
        {
            IsErased = true;
        }

        internal void SetOwner(Database database, ObjectId id)
        {
            Database = database;
            ObjectId = id;
        }
    }
}
