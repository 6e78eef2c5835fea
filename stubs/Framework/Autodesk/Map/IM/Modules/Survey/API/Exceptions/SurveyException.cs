// Stand-in for SurveyException.
namespace Autodesk.Map.IM.Modules.Survey.API.Exceptions
{
    public class SurveyException
    {
    }
}
