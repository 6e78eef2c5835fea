// Stand-in for the framework's error: an application offers no command registry service.
namespace Autodesk.Map.IM.CommandRegistry.API
{
    public class NoCommandRegistryServiceFoundException : CommandRegistryException
    {
        public NoCommandRegistryServiceFoundException()
            : base("No command registry service is registered.")
        {
        }
    }
}
