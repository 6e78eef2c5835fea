// Stand-in for SurveyIdenticalPointPair.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyIdenticalPointPair
    {
    }
}
