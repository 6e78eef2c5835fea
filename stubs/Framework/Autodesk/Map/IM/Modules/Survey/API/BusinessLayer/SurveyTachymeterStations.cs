// Stand-in for SurveyTachymeterStations.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyTachymeterStations
    {
    }
}
