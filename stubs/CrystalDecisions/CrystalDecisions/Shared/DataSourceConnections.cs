// Stand-in for the report engine's data source connections of a report: the connection infos kept with it, in memory.
using System.Collections.ObjectModel;

namespace CrystalDecisions.Shared
{
    public class DataSourceConnections : Collection<ConnectionInfo>
    {
    }
}
