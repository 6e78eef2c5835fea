// Stand-in for the feature data objects command types (callers use both the prefixed and the short names).
namespace OSGeo.FDO.Commands
{
    public enum CommandType
    {
        CommandType_Select = 0,
        CommandType_Insert = 1,
        CommandType_Delete = 2,
        CommandType_Update = 3,
        CommandType_SelectAggregates = 5,
        CommandType_DescribeSchema = 10,
        CommandType_ApplySchema = 11,
        CommandType_SQLCommand = 15,
        CommandType_CreateDataStore = 16,
        CommandType_GetSpatialContexts = 22,
        DescribeSchema = CommandType_DescribeSchema,
        SQLCommand = CommandType_SQLCommand,
        GetSpatialContexts = CommandType_GetSpatialContexts
    }
}
