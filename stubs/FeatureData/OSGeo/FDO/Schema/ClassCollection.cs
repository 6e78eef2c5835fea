// Stand-in for the feature data objects API's ClassCollection: the classes of a schema.
namespace OSGeo.FDO.Schema
{
    public class ClassCollection : System.Collections.ObjectModel.Collection<ClassDefinition>
    {
    }
}
