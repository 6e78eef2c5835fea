// Stand-in for the framework's command helpers of an application: sending a command line to the command adapter.
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.CommandRegistry.API.Util
{
    public static class ApplicationExtension
    {
        /// <summary>Hands the command to the command adapter (the host's command line); false when there is no adapter or it did not take it.</summary>
        public static bool SendTBCommand(this Forms.Application application, bool abortRunning, string command)
        {
            ICommandAdapter adapter = ServiceRegistry.GlobalServices.GetService<ICommandAdapter>();
            return adapter != null && adapter.SendCommands(abortRunning, command);
        }
    }
}
