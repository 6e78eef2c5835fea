// Stand-in for the plot components' notice that the plot library's selection changed.
using System;

namespace Autodesk.Map.IM.Plot.Components
{
    public class PltSelectionChangedEventArgs<T> : EventArgs
    {
        public PltSelectionChangedEventArgs(T selectedItems)
        {
            SelectedItems = selectedItems;
        }

        public T SelectedItems { get; }
    }
}
