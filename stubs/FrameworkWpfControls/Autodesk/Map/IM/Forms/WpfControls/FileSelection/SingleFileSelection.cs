// Stand-in for the framework's file selection control: a path box with a browse button; the file and the dialog's filter index bind both ways.
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Forms.WpfControls.FileSelection
{
    public class SingleFileSelection : DockPanel
    {
        public static readonly DependencyProperty SelectedFileProperty = DependencyProperty.Register("SelectedFile", typeof(FileInfo),
            typeof(SingleFileSelection), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedFileChanged));

        public static readonly DependencyProperty FilterIndexProperty = DependencyProperty.Register("FilterIndex", typeof(int),
            typeof(SingleFileSelection), new FrameworkPropertyMetadata(1, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private readonly TextBox textBox = new TextBox();

        public SingleFileSelection()
        {
            var browseButton = new Button { Content = "...", MinWidth = 25, Margin = new Thickness(3, 0, 0, 0) };
            browseButton.Click += (sender, e) => Browse();
            SetDock(browseButton, Dock.Right);
            Children.Add(browseButton);
            Children.Add(textBox);
            textBox.LostFocus += (sender, e) => SelectedFile = textBox.Text.Trim().Length == 0 ? null : new FileInfo(textBox.Text.Trim());
        }

        /// <summary>The file dialog's filter: pairs of description and pattern, separated by '|'.</summary>
        public string FileBrowseFilter { get; set; }

        public FileInfo SelectedFile
        {
            get { return (FileInfo)GetValue(SelectedFileProperty); }
            set { SetValue(SelectedFileProperty, value); }
        }

        /// <summary>The 1-based filter of the file dialog chosen last.</summary>
        public int FilterIndex
        {
            get { return (int)GetValue(FilterIndexProperty); }
            set { SetValue(FilterIndexProperty, value); }
        }

        /// <summary>Moves the focus into the path box; true when it got it.</summary>
        public bool FocusToTextBox()
        {
            return textBox.Focus();
        }

        private static void OnSelectedFileChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SingleFileSelection)d).textBox.Text = e.NewValue == null ? string.Empty : ((FileInfo)e.NewValue).FullName;
        }

        private void Browse()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = FileBrowseFilter ?? string.Empty, FilterIndex = FilterIndex, FileName = textBox.Text, CheckFileExists = false };
            if (dialog.ShowDialog(Window.GetWindow(this)) != true)
                return;
            // The filter first: a name without extension takes the extension of the chosen filter.
            FilterIndex = dialog.FilterIndex;
            SelectedFile = new FileInfo(dialog.FileName);
        }
    }
}
