// Stand-in for the framework's preparation of an application for the parts' WPF windows; WPF does not run here, so it does nothing.
namespace Autodesk.Map.IM.CommandRegistry.API.Util
{
    public static class ApplicationInit
    {
        public static void Initialize()
        {
        }
    }
}
