namespace Autodesk.Map.IM.FeatureServiceListener
{
    /// <summary>
    /// The map platform provides no resource service, so feature source definitions cannot be read.
    /// </summary>
    public class ResourceServiceNotFoundException : FeatureServiceException
    {
        public ResourceServiceNotFoundException()
            : base("The resource service of the map platform was not found.")
        {
        }
    }
}
