// Stand-in for the survey module's transformation parameter modes of a session.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyTransCalcPara : long
    {
        ManualOff = 1
    }
}
