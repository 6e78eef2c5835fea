// Stand-in for SurveyConnectingPointMeta.
namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public class SurveyConnectingPointMeta
    {
    }
}
