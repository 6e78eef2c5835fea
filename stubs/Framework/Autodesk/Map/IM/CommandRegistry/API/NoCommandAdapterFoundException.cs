// Stand-in for the framework's error: no command adapter is registered in the global services.
namespace Autodesk.Map.IM.CommandRegistry.API
{
    public class NoCommandAdapterFoundException : CommandRegistryException
    {
        public NoCommandAdapterFoundException()
            : base("No command adapter is registered.")
        {
        }
    }
}
