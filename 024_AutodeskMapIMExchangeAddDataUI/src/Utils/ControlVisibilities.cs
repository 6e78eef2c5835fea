namespace Autodesk.Map.IM.Exchange.AddData.UI.Utils
{
    /// <summary>
    /// The buttons of a source item that the add data dialog shows: the filter, the coordinate system, both, or
    /// neither; OptionsButton keeps their place empty.
    /// </summary>
    public enum ControlVisibilities
    {
        None,
        FilterButton,
        CoordinateSystemButton,
        OptionsButton,
        All
    }
}
