namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// The order in which a tree node hands out its children: as stored, or sorted by name.
    /// </summary>
    public enum DisplayModelTreeChildrenOrder
    {
        StoredOrder,
        Alphabetical,
        SortedOrder = Alphabetical
    }
}
