namespace Autodesk.Map.IM.Modules.Survey.Client.Wizard.Pages
{
    /// <summary>
    /// The tabs that the compute page opens in other dialogs: the measurement and moveable point
    /// results of the result dialog, and the calculation tab of the field code list manager.
    /// </summary>
    internal enum TabItems
    {
        TabItemPlanimetry = 0,
        TabItemAltimetry = 1,
        TabItemFieldCodeManager = 0
    }
}
