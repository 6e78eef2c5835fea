// Stand-in for the CAD host's list of InfoCenter search locations.
using System.Collections.ObjectModel;

namespace Autodesk.Internal.InfoCenter
{
    public class ConfigurationUnitCollection : Collection<ConfigurationUnit>
    {
    }
}
