// Stand-in for the CAD host's selection filter: the console host's entities carry no DXF class names, so it filters nothing.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class SelectionFilter
    {
        public SelectionFilter(TypedValue[] value)
        {
        }
    }
}
