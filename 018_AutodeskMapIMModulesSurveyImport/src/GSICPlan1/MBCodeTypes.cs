namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// Code types (word 43) of measurement code blocks. 20, the plain detail point, is what the
    /// codes without their own handling are imported as.
    /// </summary>
    public enum MBCodeTypes
    {
        unknown = 0,
        connectionPoint1 = 10,
        connectionPoint2 = 11,
        detailPoint = 20,
        detailPoint2 = 21,
        detailPointWithLenght = 22,
        detailPointWithCross = 23,
        detailPointBackStraight = 24,
        detailPointBackStraightWithLengthOffset = 25,
        detailPointBackStraightWithCrossOffset = 26,
        detailPointBackRadius = 27,
        detailPointBackRadiusWithLengthOffset = 28,
        detailPointBackRadiusWithCrossOffset = 29,
        detailPointForwardIntersection = 30,
        detailPointUpStation = 31,
        detailPointSewer = 32
    }
}
