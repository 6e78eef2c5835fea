// Stand-in for the CAD host's enumerator over the record ids of a symbol table.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public sealed class SymbolTableEnumerator : IEnumerator<ObjectId>
    {
        private readonly ObjectId[] ids;
        private int index = -1;

        internal SymbolTableEnumerator(ObjectId[] ids)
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
