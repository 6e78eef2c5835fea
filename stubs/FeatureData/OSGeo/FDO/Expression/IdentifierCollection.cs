// Stand-in for the feature data objects identifier collection.
namespace OSGeo.FDO.Expression
{
    public class IdentifierCollection : System.Collections.ObjectModel.Collection<Identifier>
    {
    }
}
