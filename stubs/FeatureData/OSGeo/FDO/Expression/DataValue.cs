// Stand-in for the feature data objects API's base of literal data values.
namespace OSGeo.FDO.Expression
{
    public abstract class DataValue : Expression
    {
    }
}
