namespace Autodesk.Map.IM.Display.GUI
{
    /// <summary>
    /// A node of the map and layer trees whose selection the tree data keeps (in SelectedNodes), so it
    /// survives switching between the alphabetical and the draw order view.
    /// </summary>
    public interface INodeSelected
    {
        bool IsSelectedState { get; set; }
    }
}
