// Stand-in for SurveyMoveableFixpointMeasure.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyMoveableFixpointMeasure
    {
    }
}
