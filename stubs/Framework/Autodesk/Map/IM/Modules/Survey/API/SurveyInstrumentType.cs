// Stand-in for the survey module's instrument kinds; the numbers match the import API's InstrumentType.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyInstrumentType : long
    {
        Tachymeter = 1,
        GPSMobileDevice = 2,
        PC = 4,
        TachymeterNextGen = 7
    }
}
