// Stand-in for the CAD host's handler of an answered selection prompt.
namespace Autodesk.AutoCAD.EditorInput
{
    public delegate void PromptSelectionResultEventHandler(object sender, PromptSelectionResultEventArgs e);
}
