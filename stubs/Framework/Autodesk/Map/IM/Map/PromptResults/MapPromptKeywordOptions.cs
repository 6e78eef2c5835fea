// Stand-in for the framework's options of a keyword prompt; the text typed in comes back in ArbitraryInput.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptKeywordOptions
    {
        public MapPromptKeywordOptions(string promptMessage)
        {
            PromptMessage = promptMessage;
        }

        public string PromptMessage { get; set; }

        public IList<MapPromptKeyWord> KeyWordList { get; } = new List<MapPromptKeyWord>();

        public MapPromptKeyWord Default { get; set; }

        public bool AppendKeywordsToMessage { get; set; }

        public bool AllowArbitraryInput { get; set; }

        public bool AllowNone { get; set; }

        public string ArbitraryInput { get; set; }
    }
}
