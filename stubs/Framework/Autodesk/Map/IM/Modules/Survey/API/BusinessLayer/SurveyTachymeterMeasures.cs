// Stand-in for SurveyTachymeterMeasures.
namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyTachymeterMeasures
    {
    }
}
