// Stand-in for the CAD host's point options of a jig sample.
namespace Autodesk.AutoCAD.EditorInput
{
    public class JigPromptPointOptions
    {
        public string Message { get; set; }

        public UserInputControls UserInputControls { get; set; }

        public KeywordCollection Keywords { get; } = new KeywordCollection();

        /// <summary>The message with its [A/B] list, and the keywords it offers (global names, space-separated).</summary>
        public void SetMessageAndKeywords(string messageAndKeywords, string globalKeywords)
        {
            Message = messageAndKeywords;
            Keywords.Clear();
            Keywords.AddFromMessage(messageAndKeywords, globalKeywords);
        }
    }
}
