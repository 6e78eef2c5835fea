// Stand-in for the framework's prepared command: a registered handler with the parameters added so far.
using System.Collections.Generic;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    public class BaseCommandExecutable : ICommandExecutable
    {
        private readonly List<object> parameters;

        public BaseCommandExecutable(BaseCommandRegistry registry, string globalName, object[] parameters, CommandExecute target)
        {
            Registry = registry;
            GlobalName = globalName;
            Target = target;
            this.parameters = new List<object>(parameters ?? new object[0]);
        }

        public BaseCommandRegistry Registry { get; }

        public string GlobalName { get; }

        public CommandExecute Target { get; }

        public object[] Params
        {
            get { return parameters.ToArray(); }
        }

        public void AddParameter(object parameter)
        {
            parameters.Add(parameter);
        }

        public virtual void Execute(bool async)
        {
            Registry.Run(GlobalName, Target, async, Params);
        }
    }
}
