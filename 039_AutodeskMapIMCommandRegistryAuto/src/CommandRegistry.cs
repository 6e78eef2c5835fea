using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.Forms;
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Services;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.CommandRegistry.AutoCAD
{
    /// <summary>
    /// AutoCAD specific implementation of <see cref="ICommandRegistry"/>.
    /// </summary>
    internal class CommandRegistry : BaseCommandRegistry
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:CommandRegistry"/> class.
        /// </summary>
        /// <param name="application">The <see cref="Forms.Application"/> that uses this <see cref="CommandRegistry"/>.</param>
        /// <exception cref="ArgumentNullException">If the given <paramref name="application"/> reference null.</exception>
        public CommandRegistry([NotNull] Forms.Application application)
            : base(application)
        {
        }

        /// <summary>
        /// Creates the executable command object using Dependency Injection.
        /// </summary>
        /// <param name="globalName">Name of the global.</param>
        /// <param name="documentName">Name of the document.</param>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">If the given <paramref name="globalName"/> reference null.</exception>
        [NotNull]
        protected override ICommandExecutable CreateExecutableCommandObject([NotNull] string globalName, [CanBeNull] string documentName, CommandExecute target)
        {
            // Only TBDIGITIZE, matched without regard to case, gets the host-specific digitize
            // executable; every other name uses the base creation.
            if (globalName == null) throw new ArgumentNullException("globalName");

            if ("TBDIGITIZE".Equals(globalName, StringComparison.OrdinalIgnoreCase))
            {
                return new DigitizeCommandExecutable(this, target);
            }

            return base.CreateExecutableCommandObject(globalName, documentName, target);
        }

        /// <summary>
        /// Sends CommandMethods to CommandMap.
        /// </summary>
        /// <param name="commandAttributes">The sequence of command attributes. <see cref="TBCommandAttribute.TBCommand"/> is what defines the current <see cref="Document"/> context.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="commandAttributes" /> is null.</exception>
        /// <exception cref="InvalidOperationException">If one of the command attributes has already a counterpart in MT Data Bridge.</exception>
        [Obsolete("Use ICommandAdapter.AddCommandToMap instead", true)]
        public override void AddCommandToMap([NotNull] IList<TBCommandAttribute> commandAttributes)
        {
            // Every obsolete override is marked with error=true, so a compile-time call through
            // this type fails, and calls are only served through the base type or the interface.
            CommandAdapter.AddCommandToMap(commandAttributes);
        }

        /// <summary>
        /// Gets the response to prompting for a command parameter and throws an exception if the response is not among the given set of strings, else it returns the result. 
        /// </summary>
        /// <param name="prompt">Prompting for a command parameter must match one of a given set of strings. For normal ASCII, each prompt string without any whitespaces should be unique because the whitespace is used to parse the string.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="ArgumentNullException">If <paramref name="prompt" /> is null.</exception>
        /// <remarks>
        /// Note: you might want to check http://help.autodesk.com/view/ACD/2013/ESP/?guid=GUID-B0AB00B3-BDD8-453E-899D-271DB8C68704
        /// </remarks>
        [CanBeNull,Obsolete("Use ICommandAdapter.GetCommandParameter instead", true)]
        public override string GetCommandParameter([NotNull] string prompt)
        {
            return CommandAdapter.GetCommandParameter(prompt);
        }

        /// <summary>
        /// Gets the response to prompting for a command parameter, filtered by the given set of strings.
        /// </summary>
        /// <param name="prompt">Prompting for a command parameter must match one of a given set of strings. For normal ASCII, each prompt string without any whitespaces should be unique because the whitespace is used to parse the string.</param>
        /// <param name="globalKeywords">An array of keywords that would be the answer of the prompt.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="prompt"/> and or <paramref name="globalKeywords"/> is null.</exception>
        /// <remarks>
        /// Note: you might want to check http://help.autodesk.com/view/ACD/2013/ESP/?guid=GUID-B0AB00B3-BDD8-453E-899D-271DB8C68704
        /// </remarks>
        [Obsolete("Use ICommandAdapter.GetCommandParameter instead", true)]
        public override string GetCommandParameter([NotNull] string prompt, [NotNull] params string[] globalKeywords)
        {
            return CommandAdapter.GetCommandParameter(prompt, globalKeywords);
        }

        /// <summary>
        /// Gets the response to prompting for a command parameter, filtered by the given set of strings.
        /// </summary>
        /// <param name="prompt">Prompting for a command parameter must match one of a given set of strings. For normal ASCII, each prompt string without any whitespaces should be unique because the whitespace is used to parse the string.</param>
        /// <param name="allowArbitraryInput">if set to <c>true</c> the response does not have to match one of the keywords.</param>
        /// <param name="globalKeywords">An array of keywords that would be the answer of the prompt.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="ArgumentNullException">If <paramref name="prompt"/> and or <paramref name="globalKeywords"/> is null.</exception>
        /// <remarks>
        /// Note: you might want to check http://help.autodesk.com/view/ACD/2013/ESP/?guid=GUID-B0AB00B3-BDD8-453E-899D-271DB8C68704
        /// </remarks>
        [Obsolete("Use ICommandAdapter.GetCommandParameter instead", true)]
        public override string GetCommandParameter([NotNull] string prompt, bool allowArbitraryInput, [NotNull] params string[] globalKeywords)
        {
            return CommandAdapter.GetCommandParameter(prompt, allowArbitraryInput, globalKeywords);
        }

        /// <summary>
        /// Gets the response to AutoCAD style prompting for a command parameter.
        /// </summary>
        /// <param name="messageAndKeywords">The message and keywords, e.g. "Please input value [Model/Other]".</param>
        /// <param name="globalKeywords">The keywords that are used to actually answer the prompt that are located within the brackets of <paramref name="messageAndKeywords"/>, e.g. "Model Other".</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="ArgumentNullException">If <paramref name="messageAndKeywords"/> and or <paramref name="globalKeywords"/> is null.</exception>
        /// <remarks>
        /// Note: you might want to check http://help.autodesk.com/view/ACD/2013/ESP/?guid=GUID-B0AB00B3-BDD8-453E-899D-271DB8C68704
        /// </remarks>
        [Obsolete("Use ICommandAdapter.GetCommandParameter instead", true)]
        public override string GetCommandParameter([NotNull] string messageAndKeywords, [NotNull] string globalKeywords)
        {
            return CommandAdapter.GetCommandParameter(messageAndKeywords, globalKeywords);
        }

        /// <summary>
        /// Gets the response to prompting for a command parameter and throws an exception if the response is not among the given set of strings, else it returns the result. 
        /// </summary>
        /// <param name="prompt">Prompting for a command parameter must match one of a given set of strings. The prompt must be without any whitespaces, as they separate the single keywords.</param>
        /// <param name="globalLocalKeywords">The <see cref="Dictionary{TKey,TValue}">Dictionary</see> which contains the local keywords as Keys and the related local keyword as values.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="ArgumentNullException">If <paramref name="prompt"/> and or <paramref name="globalLocalKeywords"/> is null.</exception>
        /// <remarks>
        /// Note: you might want to check http://help.autodesk.com/view/ACD/2013/ESP/?guid=GUID-B0AB00B3-BDD8-453E-899D-271DB8C68704
        /// </remarks>
        [Obsolete("Use ICommandAdapter.GetCommandParameter instead", true)]
        public override string GetCommandParameter([NotNull] string prompt, [NotNull] Dictionary<string, string> globalLocalKeywords)
        {
            return CommandAdapter.GetCommandParameter(prompt, globalLocalKeywords);
        }

        /// <summary>
        /// Writes a message to the CommandMap window.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="message"/> is null.</exception>
        [Obsolete("Use ICommandAdapter.GetCommandParameter instead", true)]
        public override void WriteMessage([NotNull] string message)
        {
            CommandAdapter.WriteMessage(message);
        }

        /// <summary>
        /// Runs the given command on the CommandMap. You can specify an optional list of additional commands that will be fed back to the caller, like user input.
        /// </summary>
        /// <param name="abortRunning">if set to <c>true</c> any running commands should be aborted.</param>
        /// <param name="command">The command to execute.</param>
        /// <param name="additionalCommands">Additional command that are executed afterwards.</param>
        /// <returns>Whether the command was successfully sent to AutoCAD</returns>
        /// <exception cref="ArgumentNullException">If <paramref name="command"/> is null.</exception>
        /// <remarks>
        /// Note: you might want to check http://help.autodesk.com/view/ACD/2013/ESP/?guid=GUID-B0AB00B3-BDD8-453E-899D-271DB8C68704
        /// </remarks>
        [Obsolete("Use ICommandAdapter.GetCommandParameter instead", true)]
        public override bool SendCommands(bool abortRunning, [NotNull] string command, [CanBeNull] params string[] additionalCommands)
        {
            // The delegating overrides carry no checks of their own and rely on the adapter for
            // null checks and for the behavior with no document.
            return CommandAdapter.SendCommands(abortRunning, command, additionalCommands);
        }

        /// <summary>
        /// The command adapter is replaced in the global services the same way the plug-in replaces
        /// the registry. The default adapter is removed, and a new adapter is added only when the
        /// slot ends up empty.
        /// </summary>
        public override void RegisterRequiredServices()
        {
           // The "as" cast turns a registered service that does not implement ICommandAdapter into
           // null, so that service is not removed but a second adapter is registered next to it.
           var registered = ServiceRegistry.GlobalServices.GetService(typeof(ICommandAdapter)) as ICommandAdapter;

           // stop the service if it is default.
           if (registered is DefaultCommandAdapter)
           {
              ServiceRegistry.GlobalServices.DeregisterService(registered);
              registered = null;
           }

           // create service if neccessarry
           if (ReferenceEquals(null, registered))
           {
              ServiceRegistry.GlobalServices.RegisterService(new CommandAdapter());
           }
            
        }
    }
}
