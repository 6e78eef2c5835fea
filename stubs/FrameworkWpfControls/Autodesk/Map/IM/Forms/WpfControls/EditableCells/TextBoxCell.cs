// Stand-in for the framework's editable text cell: a text box whose committed edit raises TextUpdated with old and new text.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Forms.WpfControls.EditableCells
{
    /// <summary>
    /// On losing focus, copies changed text into the two-way Value and raises TextUpdated with the
    /// old and new text.
    /// </summary>
    public class TextBoxCell : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(string), typeof(TextBoxCell),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((TextBoxCell)d).Text = (string)e.NewValue));

        public string Value
        {
            get { return (string)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public event PropertyChangedEventHandler TextUpdated;

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            string oldText = Value;
            if (Text != oldText)
            {
                Value = Text;
                TextUpdated?.Invoke(this, new TextBoxCellTextUpdatedEventArgs(oldText, Text));
            }
        }
    }
}
