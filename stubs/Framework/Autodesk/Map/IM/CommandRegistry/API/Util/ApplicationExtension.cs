// Stand-in for the framework's command helpers of an application: a framework command sent to the host's command line.
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.CommandRegistry.API.Util
{
    public static class ApplicationExtension
    {
        /// <summary>Sends the command through the command adapter of the global services; false when none is registered or it does not take the command.</summary>
        public static bool SendTBCommand(this Forms.Application application, bool abortRunning, string command)
        {
            ICommandAdapter adapter = ServiceRegistry.GlobalServices.GetService<ICommandAdapter>();
            return adapter != null && adapter.SendCommands(abortRunning, command);
        }
    }
}
