// Stand-in for the map server's property collection.
using System.Collections.ObjectModel;

namespace OSGeo.MapGuide
{
    public class MgPropertyCollection : Collection<MgProperty>
    {
    }
}
