// Stand-in for the CAD host's keyword prompt options: the local keywords are read from the last [A/B] of the message, the global ones from a space-separated list.
using System;

namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptKeywordOptions
    {
        public PromptKeywordOptions(string message)
        {
            Message = message;
        }

        /// <exception cref="ArgumentException">The message has no [..] list, or its keywords do not pair with the global ones.</exception>
        public PromptKeywordOptions(string messageAndKeywords, string globalKeywords)
        {
            Message = messageAndKeywords;
            int open = messageAndKeywords.LastIndexOf('[');
            int close = open < 0 ? -1 : messageAndKeywords.IndexOf(']', open);
            if (close < 0) throw new ArgumentException("No keyword list in the message.", nameof(messageAndKeywords));
            string[] locals = messageAndKeywords.Substring(open + 1, close - open - 1).Split('/');
            string[] globals = globalKeywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (locals.Length != globals.Length) throw new ArgumentException("Local and global keywords do not pair.", nameof(globalKeywords));
            for (int i = 0; i < locals.Length; i++)
            {
                if (locals[i].Trim().Length == 0) throw new ArgumentException("Empty keyword.", nameof(messageAndKeywords));
                Keywords.Add(globals[i], locals[i].Trim());
            }
        }

        public string Message { get; set; }

        public KeywordCollection Keywords { get; } = new KeywordCollection();

        public bool AllowArbitraryInput { get; set; }

        public bool AllowNone { get; set; }
    }
}
