namespace Autodesk.Map.Catalog.Resource
{
    /// <summary>
    /// A catalog resource, as the metadata generator reads it.
    /// </summary>
    public class Resource
    {
        /// <summary>
        /// Name under which the catalog shows the resource.
        /// </summary>
        public string DisplayName { get; set; }
    }
}
