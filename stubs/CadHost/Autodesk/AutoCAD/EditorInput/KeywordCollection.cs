// Stand-in for the CAD host's keyword list of a prompt.
using System;
using System.Collections.ObjectModel;

namespace Autodesk.AutoCAD.EditorInput
{
    public class KeywordCollection : Collection<Keyword>
    {
        public void Add(string globalName, string localName) => Add(new Keyword(globalName, localName));

        public void Add(string globalName, string localName, string displayName) => Add(new Keyword(globalName, localName));

        /// <summary>The global name of the keyword an empty answer chooses; none when null.</summary>
        public string Default { get; set; }

        /// <summary>Pairs the local keywords of the message's last [A/B] list with the space-separated global ones.</summary>
        internal void AddFromMessage(string messageAndKeywords, string globalKeywords)
        {
            int open = messageAndKeywords.LastIndexOf('[');
            int close = open < 0 ? -1 : messageAndKeywords.IndexOf(']', open);
            if (close < 0) throw new ArgumentException("No keyword list in the message.", nameof(messageAndKeywords));
            string[] locals = messageAndKeywords.Substring(open + 1, close - open - 1).Split('/');
            string[] globals = globalKeywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (locals.Length != globals.Length) throw new ArgumentException("Local and global keywords do not pair.", nameof(globalKeywords));
            for (int i = 0; i < locals.Length; i++)
            {
                if (locals[i].Trim().Length == 0) throw new ArgumentException("Empty keyword.", nameof(messageAndKeywords));
                Add(globals[i], locals[i].Trim());
            }
        }

        /// <summary>The global name of the keyword the answer names (global or local, any case; a leading '_' names a global one), else null.</summary>
        internal string Find(string answer)
        {
            bool global = answer.StartsWith("_");
            foreach (Keyword keyword in this)
            {
                if (string.Equals(global ? answer.Substring(1) : answer, keyword.GlobalName, StringComparison.OrdinalIgnoreCase)
                    || !global && string.Equals(answer, keyword.LocalName, StringComparison.OrdinalIgnoreCase))
                    return keyword.GlobalName;
            }
            return null;
        }
    }
}
