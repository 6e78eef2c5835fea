// Stand-in for the framework's command description: a [TBCommand] method bound as a handler, with the attribute's values.
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    public class TBCommandAttribute
    {
        public TBCommandAttribute(TBCommand tbCommand, CommandExecute commandExecute)
        {
            TBCommand = tbCommand;
            CommandExecute = commandExecute;
        }

        public TBCommand TBCommand { get; }

        public CommandExecute CommandExecute { get; }

        public string GlobalCommandName => TBCommand.GlobalCommandName;

        public string LocalCommandName => TBCommand.LocalCommandName;

        public MapCommandFlags MapCommandFlags => TBCommand.MapCommandFlags;

        public bool AsynchronousCalls => TBCommand.AsynchronousCalls;

        public bool AddCommandToMap => TBCommand.AddCommandToMap;

        /// <summary>The [TBCommand] methods of the component's class, each bound to the component.</summary>
        public static IList<TBCommandAttribute> GetCommandMethods(object component)
        {
            var result = new List<TBCommandAttribute>();
            foreach (MethodInfo method in component.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
            {
                var tbCommand = (TBCommand)method.GetCustomAttribute(typeof(TBCommand), true);
                if (tbCommand != null)
                    result.Add(new TBCommandAttribute(tbCommand, (CommandExecute)method.CreateDelegate(typeof(CommandExecute), method.IsStatic ? null : component)));
            }
            return result;
        }

        /// <summary>The description of a handler whose method carries [TBCommand], else null.</summary>
        public static TBCommandAttribute GetCommandMethod(CommandExecute commandMethod)
        {
            var tbCommand = (TBCommand)commandMethod.Method.GetCustomAttribute(typeof(TBCommand), true);
            return tbCommand == null ? null : new TBCommandAttribute(tbCommand, commandMethod);
        }
    }
}
