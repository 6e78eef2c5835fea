// Stand-in for the survey module's kinds of measure element (numbered as the import API numbers them).
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyMeasureElementType : long
    {
        SlopedDistance = 2,
        HorizontalDistance = 4,
        Inclination = 5,
        HorizontalAngle = 6,
        HeightDifference = 7,
        Zenith = 14,
        Slope = 15
    }
}
