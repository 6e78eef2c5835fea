using System.Collections;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// Checks the credentials of a SQL Server connection.
    /// </summary>
    public class FdoValidateSQLServerSpatialCredentials : FdoValidateCredentials
    {
        public FdoValidateSQLServerSpatialCredentials(string providerName, string userNameParameter, string passwordParameter, Hashtable parameters)
            : base(providerName, userNameParameter, passwordParameter, parameters)
        {
        }
    }
}
