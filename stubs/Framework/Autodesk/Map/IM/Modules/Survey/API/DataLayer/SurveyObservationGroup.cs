// Stand-in for SurveyObservationGroup.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyObservationGroup
    {
    }
}
