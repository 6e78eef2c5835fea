namespace Autodesk.Map.IM.Exchange.AddData.UI.Context
{
    /// <summary>
    /// The mapping of an industry model source to the active target, as the industry model mapping control edits it.
    /// </summary>
    public class TopobaseMappingControlContext : MappingControlContext
    {
    }
}
