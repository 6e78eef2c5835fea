// Stand-in for the CAD host's list of a jig's dynamic dimensions.
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.EditorInput
{
    public class DynamicDimensionDataCollection : Collection<DynamicDimensionData>
    {
    }
}
