// Stand-in for the CAD host's common part of its id enumerators (symbol tables, blocks): the ids taken when it was made, in order.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public abstract class ObjectIdEnumerator : IEnumerator<ObjectId>
    {
        private readonly ObjectId[] ids;
        private int index = -1;

        internal ObjectIdEnumerator(ObjectId[] ids)
        {
            this.ids = ids;
        }

        public ObjectId Current => ids[index];

        object IEnumerator.Current => Current;

        public bool MoveNext() => ++index < ids.Length;

        public void Reset() => index = -1;

        public void Dispose()
        {
        }
    }
}
