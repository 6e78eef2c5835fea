// Stand-in for the framework's options of a text prompt.
namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptStringOptions
    {
        public MapPromptStringOptions(string promptMessage)
        {
            PromptMessage = promptMessage;
        }

        public string PromptMessage { get; set; }

        public bool AllowSpaces { get; set; }
    }
}
