// Stand-in for the framework's default command adapter: the program's console is the command line (prompts read standard input).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    public class DefaultCommandAdapter : ICommandAdapter
    {
        private readonly Queue<string> pendingInput = new Queue<string>();
        private string commandInProgress;

        public string GetCommandParameter(string prompt)
        {
            WriteMessage(prompt);
            return pendingInput.Count > 0 ? pendingInput.Dequeue() : Console.In.ReadLine();
        }

        public string GetCommandParameter(string prompt, params string[] globalKeywords)
        {
            return GetCommandParameter(prompt, false, globalKeywords);
        }

        public string GetCommandParameter(string prompt, bool allowArbitraryInput, params string[] globalKeywords)
        {
            return Match(GetCommandParameter(prompt + " [" + string.Join("/", globalKeywords) + "]"), allowArbitraryInput, globalKeywords);
        }

        public string GetCommandParameter(string messageAndKeywords, string globalKeywords)
        {
            return GetCommandParameter(messageAndKeywords, false, globalKeywords);
        }

        /// <summary>The message already shows its keywords in brackets; the answer must be one of the space-separated global keywords.</summary>
        public string GetCommandParameter(string messageAndKeywords, bool allowArbitraryInput, string globalKeywords)
        {
            return Match(GetCommandParameter(messageAndKeywords), allowArbitraryInput, globalKeywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public string GetCommandParameter(string prompt, Dictionary<string, string> globalLocalKeywords)
        {
            return GetCommandParameter(prompt, false, globalLocalKeywords);
        }

        /// <summary>The user answers with a local keyword (or its global one); the global keyword is returned.</summary>
        public string GetCommandParameter(string prompt, bool allowArbitraryInput, Dictionary<string, string> globalLocalKeywords)
        {
            string answer = GetCommandParameter(prompt + " [" + string.Join("/", globalLocalKeywords.Values) + "]");
            if (answer == null) return null;
            foreach (KeyValuePair<string, string> keyword in globalLocalKeywords)
            {
                if (string.Equals(answer, keyword.Value, StringComparison.OrdinalIgnoreCase) || string.Equals(answer, keyword.Key, StringComparison.OrdinalIgnoreCase))
                    return keyword.Key;
            }
            return allowArbitraryInput ? answer : null;
        }

        private static string Match(string answer, bool allowArbitraryInput, string[] keywords)
        {
            if (answer == null) return null;
            string keyword = keywords.FirstOrDefault(k => string.Equals(k, answer, StringComparison.OrdinalIgnoreCase));
            return keyword ?? (allowArbitraryInput ? answer : null);
        }

        public void WriteMessage(string message)
        {
            Console.Out.WriteLine(message);
        }

        /// <summary>Runs the command on the active application's registry; the further lines answer its prompts.</summary>
        public bool SendCommands(bool abortRunning, string command, params string[] additionalCommands)
        {
            if (string.IsNullOrEmpty(command)) throw new ArgumentNullException(nameof(command));
            ICommandRegistry registry = ServiceRegistry.Active?.GetService<ICommandRegistry>();
            if (registry == null) return false;
            foreach (string line in additionalCommands ?? new string[0])
                pendingInput.Enqueue(line);
            commandInProgress = command.TrimStart('_');
            try
            {
                registry.Execute(commandInProgress);
            }
            finally
            {
                commandInProgress = null;
            }
            return true;
        }

        public string GetCommandInProgress()
        {
            return commandInProgress;
        }

        /// <summary>The console has no command map of its own: commands are reached through the registry.</summary>
        public void AddCommandToMap(IList<TBCommandAttribute> commandAttributes)
        {
        }

        public void AddCommandToMap(object component)
        {
        }

        public void AddCommandToMap(IList<CommandExecute> targetMethods)
        {
        }

        public bool IsCompatible(IService service) => true;

        public void RegisterRequiredServices()
        {
        }

        public void Dispose()
        {
        }
    }
}
