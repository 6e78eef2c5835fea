// Stand-in for the CAD host's application services: the per-user product key and the working database.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class HostApplicationServices
    {
        public static HostApplicationServices Current { get; } = new HostApplicationServices();

        public static Database WorkingDatabase => ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Database;

        /// <summary>The host's per-user product key, from the host's configuration file.</summary>
        public string UserRegistryProductRootKey => global::CadHost.Host.Setting("ProductKey", @"Software\CadHost\User");
    }
}
