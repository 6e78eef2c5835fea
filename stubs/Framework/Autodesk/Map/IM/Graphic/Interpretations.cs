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
        ArcEnd
    }
}
