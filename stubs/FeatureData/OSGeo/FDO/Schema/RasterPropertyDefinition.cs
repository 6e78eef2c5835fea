// Stand-in for the feature data objects API's RasterPropertyDefinition: a property that holds an image.
namespace OSGeo.FDO.Schema
{
    public class RasterPropertyDefinition : PropertyDefinition
    {
        public RasterPropertyDefinition(string name, string description) : base(name, description)
        {
        }
    }
}
