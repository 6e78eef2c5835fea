// Stand-in for the framework's default command registry: the one an application starts with.
namespace Autodesk.Map.IM.CommandRegistry.API
{
    public class DefaultCommandRegistry : BaseCommandRegistry
    {
        public DefaultCommandRegistry(Forms.Application application)
            : base(application)
        {
        }
    }
}
