// Stand-in for SurveyFieldCodeDistributions.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodeDistributions
    {
    }
}
