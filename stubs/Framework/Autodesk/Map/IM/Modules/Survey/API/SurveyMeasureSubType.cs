// Stand-in for the survey module's kinds of tachymeter measurement.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyMeasureSubType : long
    {
        HzVertTachymeterMeasurement = 1,
        HzTachymeterMeasurement = 2
    }
}
