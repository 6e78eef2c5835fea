// Stand-in for SurveyFieldCodeDistribution.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodeDistribution
    {
    }
}
