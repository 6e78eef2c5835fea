// Stand-in for the framework's web configuration: the map server site the workspace publishes to and the resources published there, held in memory.
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Autodesk.Map.IM.Display.Web
{
    public class TBWebConfig
    {
        /// <summary>The site's URL: the program's "PublishSite" setting at first; null when none is configured.</summary>
        public string SiteUrl { get; set; } = ConfigurationManager.AppSettings["PublishSite"];

        /// <summary>The ids of the resources published on the site, e.g. "Library://Town/Town.MapDefinition".</summary>
        public IList<string> Resources { get; } = new List<string>();

        /// <summary>Whether a site is configured.</summary>
        public bool TestCurrentSiteInfo() => !string.IsNullOrEmpty(SiteUrl);

        /// <summary>The ids of the site's resources of the type; without <paramref name="recursive"/> only those at the library's top.</summary>
        public IEnumerable<string> GetResourceList(string resourceType, bool recursive)
        {
            const string library = "Library://";
            return Resources.Where(id => id.EndsWith("." + resourceType) && (recursive || id.IndexOf('/', library.Length) < 0));
        }
    }
}
