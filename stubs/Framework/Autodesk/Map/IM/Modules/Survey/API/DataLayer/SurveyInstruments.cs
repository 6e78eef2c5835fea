// Stand-in for SurveyInstruments.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyInstruments
    {
    }
}
