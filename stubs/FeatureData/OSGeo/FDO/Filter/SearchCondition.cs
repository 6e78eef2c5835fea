// Stand-in for the feature data objects API's base of the conditions on property values.
namespace OSGeo.FDO.Filter
{
    public abstract class SearchCondition : Filter
    {
    }
}
