// Stand-in for SurveyMoveableFixpointMeasures.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyMoveableFixpointMeasures
    {
    }
}
