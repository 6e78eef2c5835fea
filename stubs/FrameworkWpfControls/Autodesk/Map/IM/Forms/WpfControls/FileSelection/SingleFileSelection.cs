// Stand-in for the framework's file selection control: a path text box with a browse button that opens a file dialog.
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Forms.WpfControls.FileSelection
{
    public class SingleFileSelection : DockPanel
    {
        private readonly TextBox textBox = new TextBox();

        public SingleFileSelection()
        {
            var browseButton = new Button { Content = "...", MinWidth = 25, Margin = new Thickness(3, 0, 0, 0) };
            browseButton.Click += (sender, e) => Browse();
            SetDock(browseButton, Dock.Right);
            Children.Add(browseButton);
            Children.Add(textBox);
        }

        /// <summary>The file dialog's filter: pairs of description and pattern, separated by '|'.</summary>
        public string FileBrowseFilter { get; set; }

        /// <summary>Moves the focus into the path box; true when it got it.</summary>
        public bool FocusToTextBox()
        {
            return textBox.Focus();
        }

        private void Browse()
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Filter = FileBrowseFilter ?? string.Empty, FileName = textBox.Text };
            if (dialog.ShowDialog(Window.GetWindow(this)) == true)
                textBox.Text = dialog.FileName;
        }
    }
}
