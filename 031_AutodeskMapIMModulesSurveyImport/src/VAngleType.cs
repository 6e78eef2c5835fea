/*
 * Lists vertical angle kinds; Unknown and None equal Null, Height equals Vertical.
 */
namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public enum VAngleType : long
    {
        Null = 0,
        Zenith = 14,
        Nadir = 15,
        Vertical = 5,
        Unknown = Null,
        Height = Vertical,
        None = Null
    }
}
