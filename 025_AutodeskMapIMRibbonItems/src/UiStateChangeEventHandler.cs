namespace Autodesk.Map.IM.RibbonItems
{
    /// <summary>Handles a state change of the ribbon items' UI services.</summary>
    public delegate void UiStateChangeEventHandler(object sender, UiStateChangeEventArgs ea);
}
