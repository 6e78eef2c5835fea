// Stand-in for the CAD host's list of object ids.
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ObjectIdCollection : Collection<ObjectId>
    {
        public ObjectIdCollection()
        {
        }

        public ObjectIdCollection(ObjectId[] ids)
        {
            foreach (ObjectId id in ids)
                Add(id);
        }
    }
}
