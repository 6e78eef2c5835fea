// Stand-in for SurveyFieldCodeLists.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodeLists
    {
    }
}
