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
        Levelling = 5
    }
}
