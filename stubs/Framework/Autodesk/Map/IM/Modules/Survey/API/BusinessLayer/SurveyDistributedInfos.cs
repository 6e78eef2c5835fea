// Stand-in for SurveyDistributedInfos.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistributedInfos
    {
    }
}
