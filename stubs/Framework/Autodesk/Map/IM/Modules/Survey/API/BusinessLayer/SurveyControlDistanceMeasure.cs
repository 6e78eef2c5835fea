// Stand-in for SurveyControlDistanceMeasure.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyControlDistanceMeasure
    {
    }
}
