// Stand-in for SurveyIdenticalPointPairs.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyIdenticalPointPairs
    {
    }
}
