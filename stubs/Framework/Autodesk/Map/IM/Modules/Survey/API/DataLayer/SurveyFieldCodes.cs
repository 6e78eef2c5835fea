// Stand-in for SurveyFieldCodes.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldCodes
    {
    }
}
