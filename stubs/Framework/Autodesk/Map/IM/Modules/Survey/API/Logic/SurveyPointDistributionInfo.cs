// Stand-in for SurveyPointDistributionInfo.
namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public class SurveyPointDistributionInfo
    {
    }
}
