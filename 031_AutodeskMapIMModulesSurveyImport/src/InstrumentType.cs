namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    /// <summary>
    /// Codes start at 1, so an unassigned zero matches no instrument.
    /// </summary>
    public enum InstrumentType : long
    {
        Tachymeter = 1,
        Transformation = 2,
        Tape = 3,
        Digitizer = 4,
        Levelling = 5,

        // Names the GSI plug-in gives the same kinds.
        Theodolite = Tachymeter,
        CoordinateMeasuring = Transformation,
        Gnss = Transformation,
        DistanceMeasuring = Tape,
        TapeMeasure = Tape,
        TacheometerWithSD = Levelling,
        LeicaSurveyMonument = 6,

        // Names the RO plug-in gives the same kinds.
        TACHYMETER = Tachymeter,
        Tacheometer = Tachymeter,
        Nivellement = Levelling,
        LandSurveying = Transformation
    }
}
