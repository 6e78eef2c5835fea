namespace Autodesk.Map.IM.Display.GUI
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;

    /// <summary>
    /// The rows of the dialog's layer list: those of the active view (its LayerPropertyItems), handed
    /// on to the list when the view changes them. Keeps the rows selected in the list and whether a
    /// row was edited.
    /// </summary>
    public class LayerPropertyList : IEnumerable, INotifyCollectionChanged
    {
        private ObservableCollection<LayerPropertyItem> layerItems = new ObservableCollection<LayerPropertyItem>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public ObservableCollection<LayerPropertyItem> LayerItems
        {
            get
            {
                return this.layerItems;
            }

            set
            {
                this.layerItems.CollectionChanged -= this.LayerItemsChanged;
                this.layerItems = value ?? new ObservableCollection<LayerPropertyItem>();
                this.layerItems.CollectionChanged += this.LayerItemsChanged;
                this.LayerItemsChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public IList<LayerPropertyItem> SelectedItems { get; } = new List<LayerPropertyItem>();

        public bool LayerPropertyModified { get; set; }

        public IEnumerator GetEnumerator()
        {
            return this.layerItems.GetEnumerator();
        }

        private void LayerItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, e);
            }
        }
    }
}
