// Stand-in for the map server's feature schema collection.
using System.Collections.ObjectModel;

namespace OSGeo.MapGuide
{
    public class MgFeatureSchemaCollection : Collection<MgFeatureSchema>
    {
    }
}
