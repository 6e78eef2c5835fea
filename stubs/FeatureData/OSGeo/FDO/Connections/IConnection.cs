// Stand-in for the feature data objects API's IConnection: an open provider connection that creates commands.
using OSGeo.FDO.Commands;

namespace OSGeo.FDO.Connections
{
    public interface IConnection
    {
        ICommand CreateCommand(CommandType commandType);
    }
}
