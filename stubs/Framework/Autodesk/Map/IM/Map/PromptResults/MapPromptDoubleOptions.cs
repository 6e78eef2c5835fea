// Stand-in for the framework's options of a number prompt.
namespace Autodesk.Map.IM.Map.PromptResults
{
    public class MapPromptDoubleOptions
    {
        public MapPromptDoubleOptions(string promptMessage)
        {
            PromptMessage = promptMessage;
        }

        public string PromptMessage { get; set; }

        /// <summary>The value an empty answer takes; none when null.</summary>
        public double? DefaultValue { get; set; }
    }
}
