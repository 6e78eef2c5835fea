// Stand-in for the map platform's resource service helpers: every resource of a type in the repository.
using System.Collections.Generic;
using System.Xml.Linq;
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform.Utils
{
    public static class ResourceServiceExtensions
    {
        /// <summary>The repository's resources of the type (e.g. FeatureSource): resource id to resource name.</summary>
        public static Dictionary<string, string> GetAllResources(this MgResourceService service, string type)
        {
            var resources = new Dictionary<string, string>();
            XDocument list = XDocument.Parse(service.EnumerateResources(new MgResourceIdentifier("Library://"), -1, type).ToString());
            foreach (XElement id in list.Descendants("ResourceId"))
            {
                string name = id.Value.Substring(id.Value.LastIndexOf('/') + 1);
                resources[id.Value] = name.Substring(0, name.Length - type.Length - 1);
            }
            return resources;
        }
    }
}
