// Stand-in for the survey module's kinds of measured vertical angle.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyVerticalAngleType : long
    {
        Zenith = 1,
        Nadir = 2,
        Elevation = 3
    }
}
