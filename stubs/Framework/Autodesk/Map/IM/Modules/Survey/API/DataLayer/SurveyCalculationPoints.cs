// Stand-in for SurveyCalculationPoints.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyCalculationPoints
    {
    }
}
