// Stand-in for the framework's preparation of an application for the parts' WPF windows; WPF does not run here, so it records only that it ran.
namespace Autodesk.Map.IM.CommandRegistry.API.Util
{
    public static class ApplicationInit
    {
        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
        }
    }
}
