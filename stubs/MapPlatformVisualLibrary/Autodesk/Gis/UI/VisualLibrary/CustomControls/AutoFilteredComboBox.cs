// Stand-in for the map platform's filtering combo box: an editable combo box whose list shows only the items whose text contains what is typed.
using System;
using System.Windows.Controls;

namespace Autodesk.Gis.UI.VisualLibrary.CustomControls
{
    public class AutoFilteredComboBox : ComboBox
    {
        public AutoFilteredComboBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            AddHandler(System.Windows.Controls.Primitives.TextBoxBase.TextChangedEvent, new TextChangedEventHandler((sender, e) => FilterItems()));
        }

        private void FilterItems()
        {
            string typed = Text ?? string.Empty;
            Items.Filter = item => SelectedItem == item || typed.Length == 0
                || (GetText(item) ?? string.Empty).IndexOf(typed, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        private string GetText(object item)
        {
            if (item == null || string.IsNullOrEmpty(DisplayMemberPath)) return item?.ToString();
            return Convert.ToString(item.GetType().GetProperty(DisplayMemberPath)?.GetValue(item));
        }
    }
}
