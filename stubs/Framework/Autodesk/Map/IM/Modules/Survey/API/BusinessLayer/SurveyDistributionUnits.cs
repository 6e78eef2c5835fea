// Stand-in for SurveyDistributionUnits.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistributionUnits
    {
    }
}
