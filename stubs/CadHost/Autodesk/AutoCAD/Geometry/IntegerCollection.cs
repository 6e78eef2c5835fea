// Stand-in for the CAD host's list of integers.
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.Geometry
{
    public class IntegerCollection : Collection<int>
    {
    }
}
