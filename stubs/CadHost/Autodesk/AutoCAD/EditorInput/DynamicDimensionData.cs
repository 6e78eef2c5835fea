// Stand-in for the CAD host's dynamic dimension of a jig: a dimension shown while dragging, which the user may type a value into.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class DynamicDimensionData
    {
        public DynamicDimensionData(Dimension dimension, bool visible, bool hideIfValueIsZero)
        {
            Dimension = dimension;
        }

        public Dimension Dimension { get; }

        public bool Focal { get; set; }

        public bool Editable { get; set; } = true;
    }
}
