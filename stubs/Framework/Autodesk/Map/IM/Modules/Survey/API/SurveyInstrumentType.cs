// Stand-in for the survey module's instrument kinds (numbered as the import API numbers them), with the names the calculation client gives the same kinds.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveyInstrumentType : long
    {
        /// <summary>No kind chosen (the choice "all" of a list).</summary>
        All = -1,
        NotSet = 0,
        Tachymeter = 1,
        GPSMobileDevice = 2,
        PC = 4,
        Tape = 5,
        TachymeterNextGen = 7,
        Tacheometer = Tachymeter,
        Gnss = GPSMobileDevice,
        Transformation = GPSMobileDevice,
        LevelTransformation = GPSMobileDevice,

        /// <summary>Control distances are measured with a tape.</summary>
        ControlDistance = Tape
    }
}
