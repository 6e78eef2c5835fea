// Stand-in for the framework's command adapter contract: the command line the commands prompt and write on.
using System.Collections.Generic;
using Autodesk.Map.IM.Services;

namespace Autodesk.Map.IM.CommandRegistry.API
{
    public interface ICommandAdapter : IService
    {
        string GetCommandParameter(string prompt);

        string GetCommandParameter(string prompt, params string[] globalKeywords);

        string GetCommandParameter(string prompt, bool allowArbitraryInput, params string[] globalKeywords);

        string GetCommandParameter(string messageAndKeywords, string globalKeywords);

        string GetCommandParameter(string messageAndKeywords, bool allowArbitraryInput, string globalKeywords);

        string GetCommandParameter(string prompt, Dictionary<string, string> globalLocalKeywords);

        string GetCommandParameter(string prompt, bool allowArbitraryInput, Dictionary<string, string> globalLocalKeywords);

        void WriteMessage(string message);

        bool SendCommands(bool abortRunning, string command, params string[] additionalCommands);

        string GetCommandInProgress();

        void AddCommandToMap(IList<TBCommandAttribute> commandAttributes);

        void AddCommandToMap(object component);

        void AddCommandToMap(IList<CommandExecute> targetMethods);
    }
}
