// Stand-in for the CAD host's command line editor of a document: messages go to the host's output, prompts read the next input lines.
using System;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.EditorInput
{
    public class Editor
    {
        internal Editor(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        public void WriteMessage(string message, params object[] parameter)
        {
            global::CadHost.Host.Out.Write(parameter == null || parameter.Length == 0 ? message : string.Format(message, parameter));
        }

        /// <summary>The next input line; end of input cancels.</summary>
        public PromptResult GetString(string message)
        {
            string line = global::CadHost.Host.Prompt(message);
            return line == null ? new PromptResult(PromptStatus.Cancel, null) : new PromptResult(PromptStatus.OK, line);
        }

        /// <summary>
        /// Reads lines until one names a keyword (global or local, any case; the global name is returned), or is
        /// taken as it is when arbitrary input is allowed. An empty line gives None where allowed; end of input cancels.
        /// </summary>
        public PromptResult GetKeywords(PromptKeywordOptions options)
        {
            while (true)
            {
                string line = global::CadHost.Host.Prompt(options.Message);
                if (line == null) return new PromptResult(PromptStatus.Cancel, null);
                line = line.Trim();
                if (line.Length == 0)
                {
                    if (options.AllowNone) return new PromptResult(PromptStatus.None, string.Empty);
                    continue;
                }
                foreach (Keyword keyword in options.Keywords)
                {
                    if (string.Equals(line, keyword.GlobalName, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(line, keyword.LocalName, StringComparison.OrdinalIgnoreCase))
                        return new PromptResult(PromptStatus.OK, keyword.GlobalName);
                }
                if (options.AllowArbitraryInput) return new PromptResult(PromptStatus.OK, line);
                WriteMessage("\nInvalid option keyword.");
            }
        }
    }
}
