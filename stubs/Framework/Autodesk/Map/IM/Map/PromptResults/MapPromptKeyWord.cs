// Stand-in for the framework's keyword of a keyword prompt.
namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptKeyWord
    {
        public MapPromptKeyWord(string globalNameShortCut, string localNameShortCut, string displayText)
        {
            GlobalNameShortCut = globalNameShortCut;
            LocalNameShortCut = localNameShortCut;
            DisplayText = displayText;
        }

        public string GlobalNameShortCut { get; }

        public string LocalNameShortCut { get; }

        public string DisplayText { get; }
    }
}
