/*
 * Fills the tree with the recently used display models each time it becomes visible. The handler
 * finds the enclosing properties dialog and reads resource ids from the last-used dictionary in
 * its settings. It turns each id into a file path and adds one DisplayModelData for each file that
 * exists to the collection bound as the tree's items, so clearing and refilling that collection
 * refreshes the tree.
 */
namespace Autodesk.Map.IM.Display.GUI
{
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Windows;
    using System.Windows.Media;

    using Autodesk.Map.IM.Display.ResourceManager;
    using Autodesk.Map.IM.Display.Settings;

    /// <summary>
    /// The display models used last, as repository nodes (expanded, dragged and opened like those of
    /// the repository tree); read again each time the list is shown. Models whose file is gone are
    /// left out.
    /// </summary>
    public class RecentUsedTreeView : DisplayModelRepositoryTreeView
    {
        private readonly ObservableCollection<DisplayModelData> recentModels = new ObservableCollection<DisplayModelData>();

        public RecentUsedTreeView()
        {
            this.ItemsSource = this.recentModels;
            // Refreshing on each show picks up models used since the list was last visible.
            this.IsVisibleChanged += this.RecentUsedTreeView_IsVisibleChanged;
        }

        private void RecentUsedTreeView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hiding the tree also raises the event; only becoming visible reloads the list.
            if (!this.IsVisible)
            {
                return;
            }

            DependencyObject source = VisualTreeHelper.GetParent(this);
            // Walks up the visual parents until it reaches the dialog that holds the settings and
            // the repository path.
            while (!(source is EnhancedDisplayModelPropertiesDialog))
            {
                source = VisualTreeHelper.GetParent(source);
            }

            var dialog = (EnhancedDisplayModelPropertiesDialog)source;
            ISettings settings = dialog.Settings;
            this.recentModels.Clear();
            foreach (string resourceId in settings.LastUsedDisplayModelDictionary.Keys)
            {
                if (string.IsNullOrEmpty(resourceId))
                {
                    continue;
                }

                // A relative id such as "/models/a.xml" loses its leading slash, gets the platform
                // separator and is joined to the repository path.
                string fileName = ResourceService.IsAbsolutePath(resourceId)
                    ? resourceId
                    : Path.Combine(dialog.DisplayModelRepositoryPath, resourceId.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
                var file = new FileInfo(fileName);
                if (file.Exists)
                {
                    this.recentModels.Add(new DisplayModelData(dialog.Application, file));
                }
            }
        }
    }
}
