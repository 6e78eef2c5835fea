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
        OnBoundary = 512,

        // The names of the spatial mask dialog (the database's relate masks); the same relation keeps the same bit.
        AnyInteract = ANYINTERACT,
        CoveredBy = COVEREDBY,
        Touch = Touching,
        Equal = Equals,
        Inside = Within,
        On = OnBoundary,
        OverlapByDisjoint = 1024,
        OverlapByIntersect = 2048,
        Covers = 4096
    }
}
