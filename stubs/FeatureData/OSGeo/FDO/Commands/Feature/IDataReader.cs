// Stand-in for the feature data objects API's IDataReader: steps through rows of property values, and tells their kinds.
using OSGeo.FDO.Schema;

namespace OSGeo.FDO.Commands.Feature
{
    public interface IDataReader : IReader
    {
        DataType GetDataType(string name);

        PropertyType GetPropertyType(string name);
    }
}
