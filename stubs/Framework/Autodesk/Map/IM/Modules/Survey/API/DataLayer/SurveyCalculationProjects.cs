// Stand-in for SurveyCalculationProjects.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyCalculationProjects
    {
    }
}
