// Stand-in for the feature data objects API's CommandType: the kinds of command a connection creates.
namespace OSGeo.FDO.Commands
{
    public enum CommandType
    {
        CommandType_Select,
        CommandType_DescribeSchema
    }
}
