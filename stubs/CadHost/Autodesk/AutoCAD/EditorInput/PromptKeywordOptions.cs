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
            Keywords.AddFromMessage(messageAndKeywords, globalKeywords);
        }

        public string Message { get; set; }

        public KeywordCollection Keywords { get; } = new KeywordCollection();

        public bool AllowArbitraryInput { get; set; }

        public bool AllowNone { get; set; }

        /// <summary>Whether the keywords are shown after the message.</summary>
        public bool AppendKeywordsToMessage { get; set; }
    }
}
