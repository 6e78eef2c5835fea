// Stand-in for the framework's error: an installation fact cannot be read.
namespace Autodesk.Map.IM.Config
{
    public class InstallationInfoException : System.Exception
    {
        public InstallationInfoException(string message) : base(message)
        {
        }
    }
}
