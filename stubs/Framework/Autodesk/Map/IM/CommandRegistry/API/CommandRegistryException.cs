// Stand-in for the framework's command registry error: an unknown or refused command.
namespace Autodesk.Map.IM.CommandRegistry.API
{
    public class CommandRegistryException : System.Exception
    {
        public CommandRegistryException(string message)
            : base(message)
        {
        }
    }
}
