// Stand-in for the CAD host's event data of a value typed into a jig's dynamic dimension.
using System;

namespace Autodesk.AutoCAD.EditorInput
{
    public class DynamicDimensionChangedEventArgs : EventArgs
    {
        /// <summary>The dimension's place in the jig's list.</summary>
        public int Index { get; }

        public double Value { get; }
    }
}
