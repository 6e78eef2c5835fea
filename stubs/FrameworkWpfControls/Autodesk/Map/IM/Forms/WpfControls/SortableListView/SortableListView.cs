// Stand-in for the framework's sortable list view: a list view whose rows the user sorts by column.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Autodesk.Map.IM.Forms.WpfControls.SortableListView
{
    public class SortableListView : ListView
    {
        public SortableListView()
        {
            AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(OnHeaderClicked));
        }

        private void OnHeaderClicked(object sender, RoutedEventArgs e)
        {
            var header = e.OriginalSource as GridViewColumnHeader;
            var binding = header?.Column?.DisplayMemberBinding as Binding;
            if (binding == null || ItemsSource == null)
                return;
            ICollectionView view = CollectionViewSource.GetDefaultView(ItemsSource);
            string path = binding.Path.Path;
            ListSortDirection direction = ListSortDirection.Ascending;
            if (view.SortDescriptions.Count > 0 && view.SortDescriptions[0].PropertyName == path &&
                view.SortDescriptions[0].Direction == ListSortDirection.Ascending)
                direction = ListSortDirection.Descending;
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription(path, direction));
        }
    }
}
