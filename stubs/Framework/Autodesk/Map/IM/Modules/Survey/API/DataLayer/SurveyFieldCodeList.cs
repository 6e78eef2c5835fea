// Stand-in for SurveyFieldCodeList.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodeList
    {
    }
}
