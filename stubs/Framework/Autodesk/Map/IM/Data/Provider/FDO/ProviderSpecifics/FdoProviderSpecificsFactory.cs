// Stand-in for the framework's factory of the FDO provider specifics of a connection.
namespace Autodesk.Map.IM.Data.Provider.FDO.ProviderSpecifics
{
    public static class FdoProviderSpecificsFactory
    {
        public static FdoProviderSpecifics GetInstance(TBConnection connection)
        {
            return new FdoProviderSpecifics(connection);
        }
    }
}
