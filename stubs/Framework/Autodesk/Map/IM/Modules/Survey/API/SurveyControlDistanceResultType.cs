// Stand-in for the survey module's result of a control distance check.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyControlDistanceResultType
    {
        None = 0,
        Successful = 1,
        Geometry = 2,
        Tape = 3,
        NotCheckable = 4
    }
}
