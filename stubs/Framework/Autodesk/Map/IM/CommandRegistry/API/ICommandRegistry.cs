// Stand-in for the framework's command registry contract: command names bound to handlers per document.
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    public interface ICommandRegistry : IService
    {
        /// <summary>Binds a command name to a handler for the named document (null: for the whole application).</summary>
        void Register(string globalName, string documentName, CommandExecute target);

        void Unregister(string globalName, string documentName);

        /// <summary>Runs the command registered for the active document (or the application).</summary>
        void Execute(string globalName, bool async = false, params object[] args);

        bool CreateCommandExecutable(string globalName, string documentName, out ICommandExecutable executable);

        bool CheckPermission(string globalName);
    }
}
