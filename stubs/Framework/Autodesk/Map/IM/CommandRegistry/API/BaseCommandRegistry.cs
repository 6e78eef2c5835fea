// Stand-in for the framework's command registry base (real start code): command names bound to handlers, per document or for the whole application.
using System;
using System.Collections.Generic;
using System.Threading;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    public abstract class BaseCommandRegistry : ICommandRegistry
    {
        private readonly Dictionary<string, CommandExecute> commands = new Dictionary<string, CommandExecute>(StringComparer.OrdinalIgnoreCase);

        protected BaseCommandRegistry(Forms.Application application)
        {
            Application = application ?? throw new ArgumentNullException(nameof(application));
        }

        public Forms.Application Application { get; }

        /// <summary>The command adapter of the global services.</summary>
        protected ICommandAdapter CommandAdapter
        {
            get
            {
                return ServiceRegistry.GlobalServices.GetService<ICommandAdapter>()
                       ?? throw new CommandRegistryException("No command adapter is registered.");
            }
        }

        private static string Key(string globalName, string documentName)
        {
            return globalName + "\n" + documentName;
        }

        public void Register(string globalName, string documentName, CommandExecute target)
        {
            if (globalName == null) throw new ArgumentNullException(nameof(globalName));
            if (target == null) throw new ArgumentNullException(nameof(target));
            string key = Key(globalName, documentName);
            if (commands.ContainsKey(key))
                throw new CommandRegistryException("The command " + globalName + " is already registered for '" + documentName + "'.");
            commands.Add(key, target);
        }

        public void Unregister(string globalName, string documentName)
        {
            commands.Remove(Key(globalName, documentName));
        }

        /// <summary>The handler registered for the document, else the one for the whole application, else null.</summary>
        private CommandExecute Find(string globalName, string documentName)
        {
            CommandExecute target;
            if (documentName != null && commands.TryGetValue(Key(globalName, documentName), out target))
                return target;
            return commands.TryGetValue(Key(globalName, null), out target) ? target : null;
        }

        public void Execute(string globalName, bool async = false, params object[] args)
        {
            CommandExecute target = Find(globalName, Application.Documents.Active?.Name);
            if (target == null)
                throw new CommandRegistryException("Unknown command: " + globalName);
            Run(globalName, target, async, args);
        }

        public bool CreateCommandExecutable(string globalName, string documentName, out ICommandExecutable executable)
        {
            CommandExecute target = Find(globalName, documentName);
            executable = target == null ? null : CreateExecutableCommandObject(globalName, documentName, target);
            return executable != null;
        }

        protected virtual ICommandExecutable CreateExecutableCommandObject(string globalName, string documentName, CommandExecute target)
        {
            return new BaseCommandExecutable(this, globalName, null, target);
        }

        /// <summary>No per-command rights are kept here: every command may run.</summary>
        public virtual bool CheckPermission(string globalName)
        {
            return true;
        }

        /// <summary>
        /// Runs a handler; an asynchronous call is queued on the UI thread's message loop when there is one, and as it has
        /// no caller to throw to, its exception is written on the command line.
        /// </summary>
        internal void Run(string globalName, CommandExecute target, bool async, object[] args)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            if (async && context != null)
                context.Post(_ =>
                {
                    try { target(args ?? new object[0]); }
                    catch (System.Exception ex) { WriteMessage(Environment.NewLine + ex.GetType().Name + ": " + ex.Message); }
                }, null);
            else
                target(args ?? new object[0]);
        }

        public virtual string GetCommandParameter(string prompt) => CommandAdapter.GetCommandParameter(prompt);

        public virtual string GetCommandParameter(string prompt, params string[] globalKeywords) => CommandAdapter.GetCommandParameter(prompt, globalKeywords);

        public virtual string GetCommandParameter(string prompt, bool allowArbitraryInput, params string[] globalKeywords) => CommandAdapter.GetCommandParameter(prompt, allowArbitraryInput, globalKeywords);

        public virtual string GetCommandParameter(string messageAndKeywords, string globalKeywords) => CommandAdapter.GetCommandParameter(messageAndKeywords, globalKeywords);

        public virtual string GetCommandParameter(string prompt, Dictionary<string, string> globalLocalKeywords) => CommandAdapter.GetCommandParameter(prompt, globalLocalKeywords);

        public virtual void AddCommandToMap(IList<TBCommandAttribute> commandAttributes) => CommandAdapter.AddCommandToMap(commandAttributes);

        public virtual void WriteMessage(string message) => CommandAdapter.WriteMessage(message);

        public virtual bool SendCommands(bool abortRunning, string command, params string[] additionalCommands) => CommandAdapter.SendCommands(abortRunning, command, additionalCommands);

        /// <summary>Registers the default command adapter in the global services when none is there.</summary>
        public virtual void RegisterRequiredServices()
        {
            if (ServiceRegistry.GlobalServices.GetService<ICommandAdapter>() == null)
                ServiceRegistry.GlobalServices.RegisterService(new DefaultCommandAdapter());
        }

        public virtual bool IsCompatible(IService service) => true;

        public virtual void Dispose()
        {
            commands.Clear();
        }
    }
}
