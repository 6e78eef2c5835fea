// Stand-in for the feature data objects filter condition types.
namespace OSGeo.FDO.Filter
{
    public enum ConditionType
    {
        ConditionType_Comparison,
        ConditionType_Like,
        ConditionType_In,
        ConditionType_Null
    }
}
