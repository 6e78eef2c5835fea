// Stand-in for the CAD host's selection filter: DXF code and value pairs.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectionFilter
    {
        private readonly TypedValue[] values;

        public SelectionFilter(TypedValue[] value)
        {
            values = value;
        }

        public TypedValue[] GetFilter() => values;
    }
}
