using System.Collections;

namespace Autodesk.Gis.Map.UI
{
    /// <summary>
    /// Checks the credentials of an ArcSDE connection; the open connection then lists the versions.
    /// </summary>
    public class FdoValidateArcSDECredentials : FdoValidateCredentials
    {
        public FdoValidateArcSDECredentials(string providerName, string userNameParameter, string passwordParameter, Hashtable parameters)
            : base(providerName, userNameParameter, passwordParameter, parameters)
        {
        }

        public bool FdoValidateArcSDECredentialsEventHandler(object sender, string userName, string password)
        {
            return FdoValidateCredentialsEventHandler(sender, userName, password);
        }
    }
}
