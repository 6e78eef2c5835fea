// Stand-in for SurveyMeasureBaseElement.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyMeasureBaseElement
    {
    }
}
