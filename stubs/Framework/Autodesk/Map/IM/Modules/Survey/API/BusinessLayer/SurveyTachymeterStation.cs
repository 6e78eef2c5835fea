// Stand-in for SurveyTachymeterStation.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyTachymeterStation
    {
    }
}
