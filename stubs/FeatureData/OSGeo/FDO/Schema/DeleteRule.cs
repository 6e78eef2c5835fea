// Stand-in for the feature data objects API's delete rules: what deleting the parent object of an association does to its children.
namespace OSGeo.FDO.Schema
{
    public enum DeleteRule
    {
        DeleteRule_Cascade,
        DeleteRule_Prevent,
        DeleteRule_Break
    }
}
