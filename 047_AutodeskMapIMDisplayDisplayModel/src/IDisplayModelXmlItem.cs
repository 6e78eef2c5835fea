namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// A display model item stored as XML (display model, map or layer) that remembers the resource id it was last
    /// matched with.
    /// </summary>
    public interface IDisplayModelXmlItem
    {
        string LastMatchedResourceId { get; set; }
    }
}
