// Stand-in for the framework's vertex interpretations: how a line point joins its neighbours.
namespace Autodesk.Map.IM.Graphic
{
    public enum Interpretations
    {
        None,
        ArcStart,
        /// <summary>A point on an arc between its start and end; the other names below are the same value.</summary>
        Arc,
        ArcMiddle = Arc,
        ArcMid = Arc,
        ArcEnd,
        /// <summary>A plain vertex.</summary>
        Start = None,
        /// <summary>The start of an arc given by a bulge (or by its next two points); the same value as ArcStart.</summary>
        Bulge = ArcStart,
        ArcNext = ArcStart,
        End = ArcEnd,
        /// <summary>Ordinate interpretations: the first of three points of an arc, a point inside an arc, the first points of rings.</summary>
        ArcPointType1,
        ArcPointType2,
        FirstPointInIsolatedRingType,
        FirstPointInPrimaryRingType,
        /// <summary>The ordinate interpretations of a straight line, of a circle, and of none given.</summary>
        Line = None,
        Undefined = None,
        Circle
    }
}
