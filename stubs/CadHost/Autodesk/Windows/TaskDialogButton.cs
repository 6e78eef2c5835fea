// Stand-in for the CAD host's task dialog button of its own: an id (the result when chosen) and a text.
namespace Autodesk.Windows
{
    public class TaskDialogButton
    {
        public TaskDialogButton(int id, string text)
        {
            Id = id;
            Text = text;
        }

        public int Id { get; }

        public string Text { get; }
    }
}
