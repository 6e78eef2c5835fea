// Stand-in for the survey module's kinds of measured distance.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyDistanceType : long
    {
        Horizontal = 1,
        Slope = 2,
        HorizontalDistance = Horizontal,
        ObliqueDistance = Slope
    }
}
