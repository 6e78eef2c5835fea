// Stand-in for the feature data objects command types (callers use both the prefixed and the short names).
namespace OSGeo.FDO.Commands
{
    public enum CommandType
    {
        CommandType_SQLCommand = 15,
        SQLCommand = CommandType_SQLCommand
    }
}
