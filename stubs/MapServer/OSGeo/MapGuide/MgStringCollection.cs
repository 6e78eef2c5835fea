// Stand-in for the map server's string collection.
using System.Collections.ObjectModel;

namespace OSGeo.MapGuide
{
    public class MgStringCollection : Collection<string>
    {
    }
}
