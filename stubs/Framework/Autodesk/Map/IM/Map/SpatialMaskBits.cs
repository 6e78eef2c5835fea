// Stand-in for the framework's spatial relation bits of a map query.
using System;

namespace Autodesk.Map.IM.Map
{
    [Flags]
    public enum SpatialMaskBits
    {
        Disjoint = 1,
        Equals = 2,
        Contains = 4,
        Crosses = 8,
        Overlaps = 16,
        Touching = 32,
        Within = 64,
        COVEREDBY = 128,
        ANYINTERACT = 256,
        OnBoundary = 512
    }
}
