// Stand-in for the survey module's verdict of a quality indicator of an adjustment.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public enum SurveyCompensationResult
    {
        NoMeasurementsFound = 0,
        SpecifiedCriterionNotMissed = 1,
        SpecifiedCriterionMissed = 2
    }
}
