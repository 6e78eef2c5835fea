// Stand-in for the feature data objects connection states.
namespace OSGeo.FDO.Connections
{
    public enum ConnectionState
    {
        ConnectionState_Closed,
        ConnectionState_Open
    }
}
