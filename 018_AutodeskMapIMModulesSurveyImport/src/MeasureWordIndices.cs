/*
 * Lists the word indices that GSILine uses as keys for the words of a measurement line. Each
 * member's value is the two-digit number at the start of a word, so a word starting with 81 is
 * found under easting.
 */
namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// Word indices of a GSI measurement line.
    /// </summary>
    public enum MeasureWordIndices
    {
        /// <summary>
        /// 11 is also the index GSILine checks on a line's first word to set IsMeasure, so this
        /// member marks where a measurement line begins.
        /// </summary>
        pointNumber = 11,
        instrumentSN = 12,
        instrumentType = 13,
        timeFormat1 = 18,
        timeFormat2 = 19,
        horizontalAngle = 21,
        verticalAngle = 22,
        hcDifference = 25,
        slopeDistance = 31,
        horizontalDistance = 32,
        heightDifference = 33,
        constants = 51,
        PointCoding1 = 71,
        PointCoding2 = 72,
        PointCoding3 = 73,
        PointCoding4 = 74,
        PointCoding5 = 75,
        PointCoding6 = 76,
        PointCoding7 = 77,
        PointCoding8 = 78,
        PointCoding9 = 79,
        easting = 81,
        northing = 82,
        elevation = 83,
        stationEasting = 84,
        stationNorthing = 85,
        stationElevation = 86,
        reflectorHeight = 87,
        instrumentHeight = 88
    }
}
