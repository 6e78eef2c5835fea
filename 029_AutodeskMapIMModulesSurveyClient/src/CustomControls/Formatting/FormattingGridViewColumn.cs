/*
 * Extends GridViewColumn with two string dependency properties, both null by default.
 * FormattingGridView builds the column's DisplayMemberBinding from ColumnBindingPath and reports
 * ColumnFormat through its ColumnFormats array.
 */
using System.Windows;
using System.Windows.Controls;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Formatting
{
    public class FormattingGridViewColumn : GridViewColumn
    {
        /// <summary>
        /// Because this is a dependency property, it can be set from XAML, styles or bindings. A
        /// null or empty path makes FormattingGridView skip the column.
        /// </summary>
        public static readonly DependencyProperty ColumnBindingPathProperty =
            DependencyProperty.Register("ColumnBindingPath", typeof(string), typeof(FormattingGridViewColumn),
            new FrameworkPropertyMetadata(null));

        /// <summary>
        /// NeverLocalize stops localization tools from treating the path as text to translate.
        /// </summary>
        [System.Windows.Localizability(System.Windows.LocalizationCategory.NeverLocalize, Readability = System.Windows.Readability.Unreadable, Modifiability = System.Windows.Modifiability.Unmodifiable)]
        public string ColumnBindingPath
        {
            get
            {
                return (string)GetValue(ColumnBindingPathProperty);
            }
            set
            {
                SetValue(ColumnBindingPathProperty, value);
            }
        }

        public static readonly DependencyProperty ColumnFormatProperty =
                DependencyProperty.Register("ColumnFormat", typeof(string), typeof(FormattingGridViewColumn),
                new FrameworkPropertyMetadata(null));

        [System.Windows.Localizability(System.Windows.LocalizationCategory.NeverLocalize, Readability = System.Windows.Readability.Unreadable, Modifiability = System.Windows.Modifiability.Unmodifiable)]
        public string ColumnFormat
        {
            get
            {
                return (string)GetValue(ColumnFormatProperty);
            }
            set
            {
                SetValue(ColumnFormatProperty, value);
            }
        }

        public FormattingGridViewColumn() : base() { }
    }
}
