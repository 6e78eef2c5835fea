// Stand-in for SurveyMeasureBaseElements.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyMeasureBaseElements
    {
    }
}
