// Stand-in for the CAD host's selection prompt options.
namespace Autodesk.AutoCAD.EditorInput
{
    public class PromptSelectionOptions
    {
        public string MessageForAdding { get; set; }

        public bool SingleOnly { get; set; }

        public bool PrepareOptionalDetails { get; set; }
    }
}
