// Stand-in for the CAD host's text prompt options.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptStringOptions
    {
        public PromptStringOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        /// <summary>Whether the answer runs to the end of the line (else a space ends it).</summary>
        public bool AllowSpaces { get; set; }
    }
}
