// Stand-in for the framework's editable text cell event data: the text before and after an edit.
using System.ComponentModel;

namespace Autodesk.Map.IM.Forms.WpfControls.EditableCells
{
    public class TextBoxCellTextUpdatedEventArgs : PropertyChangedEventArgs
    {
        public TextBoxCellTextUpdatedEventArgs(string oldText, string newText)
            : base("Value")
        {
            OldText = oldText;
            NewText = newText;
        }

        public string OldText { get; private set; }

        public string NewText { get; private set; }
    }
}
