// Stand-in for the CAD host's InfoCenter search location: the place it searches.
namespace Autodesk.Internal.InfoCenter
{
    public class ConfigurationUnit
    {
        public string Url { get; set; }
    }
}
