// Stand-in for the framework's FDO provider specifics: how the map's FDO provider names a connection's classes.
namespace Autodesk.Map.IM.Data.Provider.FDO.ProviderSpecifics
{
    public class FdoProviderSpecifics
    {
        private readonly TBConnection connection;

        public FdoProviderSpecifics(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// The FDO schema of the class: "Default" in an SQLite file, the (upper-case) data store name on
        /// an Oracle service.
        /// </summary>
        public string GetFdoSchemaName(FeatureClass featureClass)
        {
            ConnectionIdentifier.Oracle oracle = connection.Identifier as ConnectionIdentifier.Oracle;
            return oracle != null ? oracle.UserName.ToUpperInvariant() : "Default";
        }
    }
}
