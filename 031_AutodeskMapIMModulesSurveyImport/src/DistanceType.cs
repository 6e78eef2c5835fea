/*
 * Lists the kinds of measured distance as long values, with alternative names sharing values.
 */
namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public enum DistanceType : long
    {
        Null = 0,
        Slope = 2,
        Horizontal = 4,
        WithNoReduction = 13,
        /// <summary>
        /// These aliases reuse the values above, so they compare equal to them.
        /// </summary>
        ObliqueDistance = Slope,
        HorizontalDistance = Horizontal,
        None = Null,
        Sloped = Slope
    }
}
