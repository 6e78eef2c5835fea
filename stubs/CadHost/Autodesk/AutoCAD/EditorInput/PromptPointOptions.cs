// Stand-in for the CAD host's point prompt options.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptPointOptions
    {
        public PromptPointOptions(string message)
        {
            Message = message;
        }

        public string Message { get; set; }

        public bool AllowNone { get; set; }
    }
}
