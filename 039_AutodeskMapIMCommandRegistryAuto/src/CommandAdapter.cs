using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices;
using Core = Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Internal;
using Autodesk.Map.IM.Collections.Generic;
using Autodesk.Map.IM.CommandRegistry.API;
using Autodesk.Map.IM.CommandRegistry.AutoCAD.Properties;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Services;
using JetBrains.Annotations;
using log4net;

namespace Autodesk.Map.IM.CommandRegistry.AutoCAD
{
    /// <summary>
    /// AutoCAD specific implementation of <see cref="ICommandAdapter"/>.
    /// </summary>
    internal class CommandAdapter : ICommandAdapter
    {
        /// <summary>
        ///     <see cref="ILog"/> instance for logging purposes.
        /// </summary>
        [NotNull]
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        ///     <see cref="HashSet{T}"/> that contains the global names for all document level registered <see cref="TBCommandAttribute.CommandExecute">TBCommandMethods</see>.
        /// </summary>
        [NotNull]
        private static readonly HashSet<string> registeredDocumentLevelCommands = new HashSet<string>();

        /// <summary>
        ///     <see cref="HashSet{T}"/> that contains the global names for all application level registered <see cref="TBCommandAttribute.CommandExecute">TBCommandMethods</see>.
        /// </summary>
        [NotNull]
        private static readonly HashSet<string> registeredAppliactionLevelCommands = new HashSet<string>();

        /// <summary> 
        ///     Callback for command methods that should run asyncronously.
        /// </summary>
        [NotNull]
        protected static readonly CommandCallback AsynchronousCallback = CadCommandCallbacks.AsyncronusCall;

        /// <summary> 
        ///     Callback for command methods that should run sync.
        /// </summary>
        [NotNull]
        protected static readonly CommandCallback SynchronousCallback = CadCommandCallbacks.SyncronusCall;

        /// <summary>
        ///     Returns the current parameter.
        /// </summary>
        /// <param name="prompt">The prompt.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="prompt"/> is null. </exception>
        public string GetCommandParameter([NotNull] string prompt)
        {
            // The prompting methods return null, instead of throwing, when there is no active
            // document or when the user does not answer with OK, so null covers both cancel and no
            // document.
            if (prompt == null) throw new ArgumentNullException("prompt");

            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            // With no active document there is no editor to prompt on.
            if (ReferenceEquals(null, doc)) return null;

            Editor ed = doc.Editor;

            // get input from command line
            PromptResult res = ed.GetString(prompt);
            // Cancel, None and error statuses all come back as null.
            if (res.Status == PromptStatus.OK)
            {
                return res.StringResult;
            }
            return null;
        }

        /// <summary>
        ///     Returns the current parameter. The reponse has to be in accordance with the specified local and global keywords.
        /// </summary>
        /// <param name="prompt">The prompt.</param>
        /// <param name="allowArbitraryInput">if set to <c>true</c> the response does not have to match one of the keywords.</param>
        /// <param name="globalKeywords">The global keywords.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="prompt"/><paramref name="globalKeywords"/> is null. </exception>
        /// Note: you might want to check http://help.autodesk.com/view/ACD/2013/ESP/?guid=GUID-B0AB00B3-BDD8-453E-899D-271DB8C68704 
        public string GetCommandParameter([NotNull] string prompt, bool allowArbitraryInput, [NotNull] params string[] globalKeywords)
        {
            // This overload uses each keyword as both its global and its local form, so a keyword
            // of "Model" is shown and answered as "MODEL".
            if (prompt == null) throw new ArgumentNullException("prompt");
            if (globalKeywords == null) throw new ArgumentNullException("globalKeywords");

            var keywordsDictionary = new Dictionary<string, string>(globalKeywords.Length);
            foreach (var globalKeyword in globalKeywords)
            {
                // Dictionary.Add throws ArgumentException on duplicate keywords, so the array must
                // hold no repeats.
                keywordsDictionary.Add(globalKeyword, globalKeyword);
            }
            return GetCommandParameter(prompt, allowArbitraryInput, keywordsDictionary);
        }

        /// <summary>
        ///     Returns the current parameter. The reponse has to be in accordance with the specified local and global keywords.
        /// </summary>
        /// <param name="prompt">The prompt.</param>
        /// <param name="globalKeywords">The global keywords.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="prompt"/><paramref name="globalKeywords"/> is null. </exception>
        /// Note: you might want to check http://help.autodesk.com/view/ACD/2013/ESP/?guid=GUID-B0AB00B3-BDD8-453E-899D-271DB8C68704 
        public string GetCommandParameter([NotNull] string prompt, [NotNull] params string[] globalKeywords)
        {
            if (prompt == null) throw new ArgumentNullException("prompt");
            if (globalKeywords == null) throw new ArgumentNullException("globalKeywords");

            return GetCommandParameter(prompt, false, globalKeywords);
        }

        /// <summary>
        ///     Returns the current parameter.
        /// </summary>
        /// <param name="messageAndKeywords">The message and keywords.</param>
        /// <param name="allowArbitraryInput">if set to <c>true</c> the response does not have to match one of the keywords.</param>
        /// <param name="globalKeywords">The global keywords.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="messageAndKeywords"/><paramref name="globalKeywords"/> is null. </exception>
        /// <remarks>
        ///     The keywords within the brackets of <paramref name="messageAndKeywords"/> are displayed along and can be used like short cuts for the user for feeding generic response.
        /// </remarks>
        public string GetCommandParameter(
            [NotNull] string messageAndKeywords,
            bool allowArbitraryInput,
            [NotNull] string globalKeywords)
        {
            // The host parses the keyword list inside the brackets of the message together with
            // the space-separated global keywords, and it rejects malformed text with an
            // exception.
            if (messageAndKeywords == null) throw new ArgumentNullException("messageAndKeywords");
            if (globalKeywords == null) throw new ArgumentNullException("globalKeywords");

            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            if (ReferenceEquals(null, doc)) return null;

            Editor ed = doc.Editor;
            PromptKeywordOptions opts;
            try
            {
                // The constructor is where the host validates the keyword text, so both catch
                // blocks turn bad input into a logged warning, a user message and a null result.
                opts = new PromptKeywordOptions(messageAndKeywords, globalKeywords);
            }
            catch (ArgumentException ae)
            {
                logger.Warn(String.Format("The PromptKeywordOptions argument '{0}' contains unexpected characters.", messageAndKeywords), ae);
                WriteMessage(Resources.InvalidLocalKeyword);
                return null;
            }
            catch (System.Exception e)
            {
                logger.Warn(String.Format("There is an unexpected error occured in PromptKeywordOptions with arguments '{0}' / '{1}'.", messageAndKeywords, globalKeywords), e);
                WriteMessage(Resources.InvalidLocalKeyword);
                return null;
            }
            
            // When arbitrary input is allowed, text that matches no keyword comes back in
            // StringResult.
            opts.AllowArbitraryInput = allowArbitraryInput;
            PromptResult res = ed.GetKeywords(opts);
            // if the user doen't cancel
            if (res.Status == PromptStatus.OK)
            {
                return res.StringResult;
            }
            return null;
        }

        /// <summary>
        ///     Returns the current parameter.
        /// </summary>
        /// <param name="messageAndKeywords">The message and keywords.</param>
        /// <param name="globalKeywords">The global keywords. They are space separated.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="messageAndKeywords"/><paramref name="globalKeywords"/> is null. </exception>
        /// <remarks>
        ///     The keywords within the brackets of <paramref name="messageAndKeywords"/> are displayed along and can be used like short cuts for the user for feeding generic response.
        /// </remarks>
        public string GetCommandParameter(
            [NotNull] string messageAndKeywords,
            [NotNull] string globalKeywords)
        {
            // Keywords must match here because arbitrary input is disabled.
            return GetCommandParameter(messageAndKeywords, false, globalKeywords);
        }

        /// <summary>
        ///     Gets the response to prompting for a command parameter and throws an exception if the response is not among the given set of strings, else it returns the result. 
        /// </summary>
        /// <param name="prompt">Prompting for a command parameter must match one of a given set of strings. The prompt must be without any whitespaces, as they separate the single keywords.</param>
        /// <param name="allowArbitraryInput">if set to <c>true</c> the response does not have to match one of the keywords.</param>
        /// <param name="globalLocalKeywords">The <see cref="Dictionary{TKey,TValue}">Dictionary</see> which contains the local keywords as Keys and the related local keyword as values.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="prompt"/><paramref name="globalLocalKeywords"/> is null. </exception>
        /// <exception cref="ArgumentException">If any of the keywords includes character that are resticted 
        /// (greater than 65, whitespace, any of [{]}(;&lt;&gt;/"')).
        /// Note that a keyword must contain at least two characters.</exception>
        public string GetCommandParameter([NotNull] string prompt, bool allowArbitraryInput, [NotNull] Dictionary<string, string> globalLocalKeywords)
        {
            if (prompt == null) throw new ArgumentNullException("prompt");
            if (globalLocalKeywords == null) throw new ArgumentNullException("globalLocalKeywords");
            // An empty dictionary returns null before any prompt, so the do-while below always has
            // a first element.
            if (globalLocalKeywords.Count <= 0) return null;

            // Enumerate available local keywords
            var keywordEnum = globalLocalKeywords.GetEnumerator();
            // The first MoveNext is done up front because the loop only appends a separator when a
            // following entry exists.
            keywordEnum.MoveNext();

            var promptBuilder = new StringBuilder(string.Concat(prompt, " [")); //first entry is guaranteed, because of zero check above.
            var allowedResponse = new StringBuilder();

            bool hasNext;
            do
            {
                // Values build the displayed text and keys build the accepted responses. Both are
                // normalized, so a key "my_kw" is accepted as "MY-KW".
                var currentLocalKeyword = ConvertToAutoCADKeyword(keywordEnum.Current.Value);
                var currentGlobalKeyword = ConvertToAutoCADKeyword(keywordEnum.Current.Key);

                promptBuilder.Append(currentLocalKeyword);
                allowedResponse.Append(currentGlobalKeyword);

                var winCulture = InstallationInfo.ClientCultureInfo;
                // Only for Japanese clients the global keyword follows in parentheses, for example
                // "LOCAL(GLOBAL)".
                if (winCulture.TwoLetterISOLanguageName.Equals("ja", StringComparison.OrdinalIgnoreCase))
                {
                    // Japanese AutoCAD needs an english shortcut here
                    promptBuilder.AppendFormat("({0})", currentGlobalKeyword);
                }
                //add the / to the display only.
                hasNext = keywordEnum.MoveNext();
                if (hasNext)
                {
                    // The slash appears only in the displayed prompt; the accepted list is
                    // separated by spaces, which is how the host splits global keywords.
                    promptBuilder.Append("/");
                    
                    // only add spaces inbetween...
                    allowedResponse.Append(" ");
                }
            } while (hasNext);

            promptBuilder.Append("]");
            // For a prompt "Pick" with keys A1 and B2 and values X1 and Y2, this sends "Pick
            // [X1/Y2]" with "A1 B2".
            string promtResult = GetCommandParameter(promptBuilder.ToString(), allowArbitraryInput, allowedResponse.ToString());

            // A cancel, a missing document or a keyword setup the host rejected all end here as
            // null.
            if (promtResult == null) return null;

            // Check any response if it matches a keyword
            foreach (var keyword in globalLocalKeywords)
            {
                var convertedKeyword = ConvertToAutoCADKeyword(keyword.Key);
                // The comparison ignores case against the normalized key, but the original,
                // unnormalized key is what gets returned.
                if (!promtResult.Equals(convertedKeyword, StringComparison.InvariantCultureIgnoreCase)) continue;

                // Return keyword on match
                return keyword.Key;
            }

            // no match found return null
            return null;
        }

        /// <summary>
        ///     Gets the response to prompting for a command parameter, filtered by local and global keywords.
        /// </summary>
        /// <param name="prompt">Prompting for a command parameter must match one of the given keywords</param>
        /// <param name="globalLocalKeywords">The <see cref="Dictionary{TKey,TValue}">Dictionary</see> which contains the local keywords as Keys and the related local keyword as values.</param>
        /// <returns>
        ///     The response string.
        /// </returns>
        /// <exception cref="T:System.ArgumentNullException"><paramref name="prompt"/><paramref name="globalLocalKeywords"/> is null. </exception>
        /// <exception cref="ArgumentException">If any of the keywords includes character that are resticted 
        /// (greater than 65, whitespace, any of [{]}(;&lt;&gt;/"')).
        /// Note that a keyword must contain at least two characters.</exception>
        public string GetCommandParameter([NotNull] string prompt, [NotNull] Dictionary<string, string> globalLocalKeywords)
        {
            return GetCommandParameter(prompt, false, globalLocalKeywords);
        }

        /// <summary>
        /// Sends CommandMethods to CommandMap.
        /// </summary>
        /// <param name="commandAttributes">The sequence of command attributes. <see cref="TBCommandAttribute.GetCommandMethods">due to reflection this could be a heavy call.</see></param>
        /// <exception cref="ArgumentNullException">If <paramref name="commandAttributes" /> is null.</exception>
        /// <exception cref="InvalidOperationException">If one of the command attributes has already a counterpart in MT DataBridge.</exception>
        public void AddCommandToMap([NotNull] IList<TBCommandAttribute> commandAttributes)
        {
            // The sets are static, so duplicate detection spans every adapter instance and every
            // call.
            if (commandAttributes == null) throw new ArgumentNullException("commandAttributes");

            // To be resilient if some of the following commands intended to be registered. If there is no command to register do nothing. Better to have trace entries regarding this missing command.
            if (commandAttributes.Count == 0) return;

            int commandsSent;
            try
            {
                commandsSent = 0;
                foreach (var currentCommand in commandAttributes)
                {
                    // check to ensure that we don't double registere any command
                    if (currentCommand.TBCommand.Flags == TBCommandFlags.None && registeredAppliactionLevelCommands.Contains(currentCommand.TBCommand.GlobalCommandName)
                        || currentCommand.TBCommand.Flags == TBCommandFlags.Document && registeredDocumentLevelCommands.Contains(currentCommand.TBCommand.GlobalCommandName))
                    {
                        // A duplicate is skipped with a warning instead of throwing.
                        logger.WarnFormat("TBCommand \"{0}\" has already a implementing AutoCAD command.", currentCommand.TBCommand.GlobalCommandName);
                        continue;
                    }

                    // finally send the stuff
                    string assemblyName = currentCommand.CommandExecute.Method.Module.Assembly.GetName().Name;
                    string globalName = currentCommand.GlobalCommandName;
                    string localName = currentCommand.LocalCommandName;
                    MapCommandFlags mapCommandFlags = currentCommand.MapCommandFlags;
                    // The attribute decides which static callback the host calls, so the execution
                    // mode is fixed at registration.
                    CommandCallback callback = currentCommand.AsynchronousCalls
                        ? AsynchronousCallback
                        : SynchronousCallback;
                    // The assembly name of the command's implementing method is passed along with
                    // the command.
                    Utils.AddCommand(assemblyName, globalName, localName, mapCommandFlags, callback);

                    // save already registered command
                    if (currentCommand.TBCommand.Flags == TBCommandFlags.None)
                    {
                        // A name is recorded only after the host accepted it, so a failed
                        // AddCommand leaves the current name unrecorded.
                        registeredAppliactionLevelCommands.Put(currentCommand.TBCommand.GlobalCommandName);
                    }
                    else if (currentCommand.TBCommand.Flags == TBCommandFlags.Document)
                    {
                        registeredDocumentLevelCommands.Put(currentCommand.TBCommand.GlobalCommandName);
                    }

                    commandsSent++;
                }
                // This early return has no effect because nothing follows the try block.
                if (commandsSent == 0) return;
            }
            catch (System.Exception e) // cleanup in case of an exception
            {
                logger.Error(@"Failed to register commands", e);

                // On failure, every name from this batch is removed from the sets, including names
                // registered by the host before the failure and names that were recorded by
                // earlier calls. A later call can then send those names to the host again.
                foreach (var tbCommandAttribute in commandAttributes)
                {
                    if (tbCommandAttribute.TBCommand.Flags == TBCommandFlags.None
                        && registeredAppliactionLevelCommands.Contains(tbCommandAttribute.TBCommand.GlobalCommandName))
                    {
                        registeredAppliactionLevelCommands.Remove(tbCommandAttribute.TBCommand.GlobalCommandName);
                    }

                    if (tbCommandAttribute.TBCommand.Flags == TBCommandFlags.Document
                        && registeredDocumentLevelCommands.Contains(tbCommandAttribute.TBCommand.GlobalCommandName))
                    {
                        registeredDocumentLevelCommands.Remove(tbCommandAttribute.TBCommand.GlobalCommandName);
                    }
                }

                // rethrow the exception
                throw;
            }
        }

        /// <summary>
        /// Sends CommandMethods to CommandMap.
        /// </summary>
        /// <remarks>This method implements a special registration method that is needed by older modules.</remarks>
        /// <param name="component">The <see cref="object"/> that holds the <see cref="TBCommandAttribute"/> to be registered.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="component"/> is null.</exception>
        /// <exception cref="InvalidOperationException">If one of the <c>Command methods</c> has already a counterpart in MT DataBridge.</exception>
        public void AddCommandToMap(object component)
        {
            var commandAttributes = TBCommandAttribute.GetCommandMethods(component);
            // Iterating backwards keeps the indices valid while items are removed.
            for (int i = commandAttributes.Count - 1; i >= 0; i--)
            {
                if (!commandAttributes[i].AddCommandToMap)
                {
                    commandAttributes.RemoveAt(i);
                }
            }
            AddCommandToMap(commandAttributes);
        }

        /// <summary>
        /// Sends CommandMethods to CommandMap.
        /// </summary>
        /// <param name="targetMethods">The <see cref="IList{T}"/> of target <see cref="CommandExecute"/>s.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="targetMethods"/> is null.</exception>
        /// <exception cref="InvalidOperationException">If one of the <c>Command methods</c> has already a counterpart in MT DataBridge.</exception>
        public void AddCommandToMap(IList<CommandExecute> targetMethods)
        {
            var commandAttributesList = new List<TBCommandAttribute>();
            foreach (var commandMethod in targetMethods)
            {
                var commandAttribute = TBCommandAttribute.GetCommandMethod(commandMethod);
                // Methods without an attribute, or with AddCommandToMap false, are dropped; a null
                // list throws inside foreach with NullReferenceException.
                if (!ReferenceEquals(commandAttribute, null) && commandAttribute.AddCommandToMap)
                {
                    commandAttributesList.Add(commandAttribute);
                }
            }
            AddCommandToMap(commandAttributesList);
        }

        /// <summary>
        /// Gets the command that is currently in progress on the current document.
        /// </summary>
        public string GetCommandInProgress()
        {
            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            if (ReferenceEquals(null, doc)) return null;

            string running = doc.CommandInProgress;
            return running;
        }

        /// <summary>
        /// Runs the given command on the CommandMap.  You can specify an optional list of
        /// input lines that will be fed back to the caller, like user input.
        /// </summary>
        /// <param name="abortRunning"><code>true</code> if running commands should be aborted; otherwise<code>false</code>.</param>
        /// <param name="command">The command.</param>
        /// <param name="additionalCommands">The additional commands.</param>
        /// <returns><c>True</c> if the commands were sent to the active document, otherwise <c>False</c>.</returns>
        /// <exception cref="ArgumentNullException">If the <paramref name="command"/> is null.</exception>
        public bool SendCommands(bool abortRunning, [NotNull] string command, [CanBeNull] params string[] additionalCommands)
        {
            // An empty command counts as null as well.
            if (String.IsNullOrEmpty(command)) throw new ArgumentNullException("command");

            if (abortRunning && !String.IsNullOrEmpty(GetCommandInProgress()))
            {
                // The two \x003 characters, Ctrl+C, are placed in front to cancel the running
                // command before the new one starts. This happens only when something is actually
                // running.
                command = String.Format("\x003\x003{0}", command);
            }

            var cmds = new List<string> { command };
            cmds.AddRange(additionalCommands ?? new string[] { });
            // Each entry is one line, and the trailing newline submits the last one, so "A" plus
            // "B" becomes "A\nB\n".
            var sb = String.Join("\n", cmds.ToArray());
            sb += "\n";

            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            // The document is checked after the string has been built, so with no document the
            // string is discarded and false is returned.
            if (ReferenceEquals(null, doc)) return false;

            doc.SendStringToExecute(sb, true, false, true);
            return true;
        }

        /// <summary>
        /// Writes a message to the CommandMap window.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <exception cref="ArgumentNullException">If <paramref name="message"/> is <c>null</c>.</exception>
        public void WriteMessage([NotNull] string message)
        {
            if (message == null) throw new ArgumentNullException("message");

            Document doc = Core.Application.DocumentManager.MdiActiveDocument;
            if (ReferenceEquals(null, doc)) return;

            Editor ed = doc.Editor;

            ed.WriteMessage(message);
        }

        /// <summary>
        /// Converts the given keyword to a valid expression that can be used within prompts and gets checked if the input matches one of those keywords.
        /// </summary>
        /// <param name="keyword">The keyword.</param>
        /// <returns>Converted keyword</returns>
        private string ConvertToAutoCADKeyword(string keyword)
        {
            var keywordConversions = new[]
            {
                new[]{"_","-"}, // for undocumented keywords
                new[]{" ","-"}, // for the Parser to work correctly
                new[]{"/", @"\"}, // for the Parser
                new[]{"[", @"{"}, // such as the PromptKeywordOptions function retreives the string after the last '['
                new[]{"]", @"}"}, // such as the PromptKeywordOptions function retreives the string after the last '[' (add ']' for safety)
                new[]{"(", @"{"}, // such as the POP function returns the string before the last '('.
                new[]{")", @"}"}, // such as the POP function returns the string before the last '(' (add ')' for safety).
            };

            // Keywords are upper-cased and trimmed before substitution, so " a b " becomes "A-B".
            // Brackets and parentheses are replaced because they would end the keyword list early,
            // and slashes and spaces because they act as separators.
            keyword = keyword.ToUpperInvariant().Trim();
            foreach (var charToReplace in keywordConversions)
            {
                keyword = keyword.Replace(charToReplace[0], charToReplace[1]);
            }

            return keyword;
        }

        /// <summary>
        /// Implements the <see cref="IService.RegisterRequiredServices"/> for this <see cref="IService"/>.
        /// </summary>
        public void RegisterRequiredServices()
        {
        }

        /// <summary>
        /// Implements the <see cref="IService.IsCompatible"/> for this <see cref="IService"/>.
        /// </summary>
        /// <param name="service">The <paramref name="service"/> has no purpose here.</param>
        /// <returns></returns>
        public bool IsCompatible(IService service)
        {
            // It is never compatible with another service.
            return false;
        }

        /// <summary>
        /// Implements the <see cref="IDisposable.Dispose"/> for this <see cref="IService"/>.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
