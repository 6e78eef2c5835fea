// Stand-in for the framework's base of a document's commands: its [TBCommand] methods registered for the document in the application's command registry and handed to the host's command map; an exception they throw goes to UnhandledException first.
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    public abstract class DocumentMapCommands
    {
        private readonly List<string> registered = new List<string>();

        protected DocumentMapCommands(Forms.Document document)
        {
            Document = document;
        }

        public Forms.Document Document { get; }

        private ICommandRegistry Registry
        {
            get { return Document.Application.Services.GetService<ICommandRegistry>(); }
        }

        public void RegisterMapCommands()
        {
            IList<TBCommandAttribute> commands = TBCommandAttribute.GetCommandMethods(this);
            ICommandRegistry registry = Registry;
            foreach (TBCommandAttribute command in commands)
            {
                CommandExecute target = command.CommandExecute;
                registry.Register(command.GlobalCommandName, Document.Name, args => Run(target, args));
                registered.Add(command.GlobalCommandName);
            }
            (registry as BaseCommandRegistry)?.AddCommandToMap(commands.Where(c => c.AddCommandToMap).ToList());
        }

        public void UnRegisterMapCommands()
        {
            ICommandRegistry registry = Registry;
            foreach (string name in registered)
                registry.Unregister(name, Document.Name);
            registered.Clear();
        }

        /// <summary>Called with an exception a command threw; an exception left unhandled is thrown on.</summary>
        protected virtual void UnhandledException(UnhandledExceptionEventArgs args)
        {
        }

        private void Run(CommandExecute target, object[] args)
        {
            try
            {
                target(args);
            }
            catch (System.Exception exception)
            {
                var unhandled = new UnhandledExceptionEventArgs(exception, Document);
                UnhandledException(unhandled);
                if (!unhandled.Handled)
                    throw;
            }
        }
    }
}
