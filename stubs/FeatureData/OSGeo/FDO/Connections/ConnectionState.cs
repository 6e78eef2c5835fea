// Stand-in for the feature data objects connection states (callers use both the prefixed and the short names).
namespace OSGeo.FDO.Connections
{
    public enum ConnectionState
    {
        ConnectionState_Closed,
        ConnectionState_Open,
        Open = ConnectionState_Open
    }
}
