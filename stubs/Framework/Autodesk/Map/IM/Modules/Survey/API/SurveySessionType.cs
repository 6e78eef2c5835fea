// Stand-in for the survey module's session kinds.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveySessionType : long
    {
        Tachymeter = 1,
        GPS = 2,
        IndividualPoint = 3,
        TachymeterNextGen = 4
    }
}
