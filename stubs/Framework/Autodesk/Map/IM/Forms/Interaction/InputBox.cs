// Stand-in for the framework's input box: a small window asking for one text; Executed tells the answer when it closes.
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Map.IM.Forms.Events;

namespace Autodesk.Map.IM.Forms.Interaction
{
    public class InputBox
    {
        /// <summary>Raised when the window closes: the text on OK, null on Cancel.</summary>
        public event EventHandler<InputBoxEventArgs> Executed;

        public void ShowAsynchronous(string prompt, string title, int maxLength)
        {
            ShowAsynchronous(prompt, title, string.Empty, maxLength);
        }

        /// <summary>Shows the window without waiting for it; a <paramref name="maxLength"/> of 0 or less sets no limit.</summary>
        public void ShowAsynchronous(string prompt, string title, string defaultValue, int maxLength)
        {
            var form = new Form { Text = title, Name = "InputBox", ClientSize = new Size(320, 90), FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false };
            var text = new TextBox { Name = "tbxValue", Text = defaultValue ?? string.Empty, Location = new Point(10, 30), Width = 300 };
            if (maxLength > 0) text.MaxLength = maxLength;
            var ok = new Button { Name = "btnOK", Text = "OK", Location = new Point(150, 60) };
            var cancel = new Button { Name = "btnCancel", Text = "Cancel", Location = new Point(235, 60) };
            bool accepted = false;
            form.Controls.AddRange(new Control[] { new Label { Text = prompt, Location = new Point(10, 8), AutoSize = true }, text, ok, cancel });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            ok.Click += (s, e) => { accepted = true; form.Close(); };
            cancel.Click += (s, e) => form.Close();
            form.FormClosed += (s, e) => Executed?.Invoke(this, new InputBoxEventArgs(accepted ? text.Text : null));
            form.Show();
        }
    }
}
