namespace Autodesk.Map.IM.Modules.Survey.Client.Utils
{
    /// <summary>
    /// The tabs of the measurement dialog, in their XAML order.
    /// </summary>
    internal enum TabName
    {
        Tachymeter = 0,
        Transformation = 1,
        Control = 2
    }
}
