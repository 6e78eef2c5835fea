namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid
{
    /// <summary>
    /// Asks whether a cell of a highlight column is highlighted; the handler sets
    /// <see cref="DataGridHighlightEventArgs.EnableHighlight"/> and may change the colours.
    /// </summary>
    public delegate void EnableCellHighlightEventHandler(object sender, DataGridHighlightEventArgs e);
}
