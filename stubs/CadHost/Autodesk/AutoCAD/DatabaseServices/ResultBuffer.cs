// Stand-in for the CAD host's typed value list (extended data, filters): the values in order.
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public class ResultBuffer : Runtime.DisposableWrapper, IEnumerable
    {
        private readonly List<TypedValue> values = new List<TypedValue>();

        public ResultBuffer()
        {
        }

        public ResultBuffer(params TypedValue[] values)
        {
            this.values.AddRange(values);
        }

        public void Add(TypedValue value)
        {
            values.Add(value);
        }

        public TypedValue[] AsArray() => values.ToArray();

        public IEnumerator GetEnumerator() => values.GetEnumerator();
    }
}
