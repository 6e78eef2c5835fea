// Stand-in for the survey API's bindable list: a list for WinForms/WPF binding whose subclasses decide what may be added, edited or removed and hear about each change.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Autodesk.Map.IM.Modules.Survey.API.Util
{
    /// <summary>
    /// Raises ListChanged after each insert, remove, set or clear, and calls the subclass hooks in
    /// between: OnRemove before an item leaves, the Complete hooks after the base change. AddNew
    /// through binding throws unless a subclass allows new items, and then adds the item CreateNew
    /// makes. Searching and sorting throw NotSupportedException, and a clear reports Reset with
    /// index -1.
    /// </summary>
    public class BindingListBase<T> : Collection<T>, IBindingList
    {
        public BindingListBase()
        {
        }

        public event ListChangedEventHandler ListChanged;

        public virtual bool AllowEdit
        {
            get { return true; }
        }

        public virtual bool AllowNew
        {
            get { return false; }
        }

        public virtual bool AllowRemove
        {
            get { return true; }
        }

        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        bool IBindingList.SupportsSearching
        {
            get { return false; }
        }

        bool IBindingList.SupportsSorting
        {
            get { return false; }
        }

        bool IBindingList.IsSorted
        {
            get { return false; }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { return null; }
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { return ListSortDirection.Ascending; }
        }

        object IBindingList.AddNew()
        {
            if (!AllowNew)
            {
                throw new NotSupportedException();
            }

            T item = CreateNew();
            Add(item);
            return item;
        }

        /// <summary>The item that adding a new row through binding makes.</summary>
        protected virtual T CreateNew()
        {
            return Activator.CreateInstance<T>();
        }

        void IBindingList.AddIndex(PropertyDescriptor property)
        {
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new NotSupportedException();
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new NotSupportedException();
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
        }

        void IBindingList.RemoveSort()
        {
            throw new NotSupportedException();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            OnInsertComplete(index, item);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemAdded, index));
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            OnRemove(index, item);
            base.RemoveItem(index);
            OnRemoveComplete(index, item);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
        }

        protected override void SetItem(int index, T item)
        {
            T oldItem = this[index];
            base.SetItem(index, item);
            OnSetComplete(index, oldItem, item);
            OnListChanged(new ListChangedEventArgs(ListChangedType.ItemChanged, index));
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        /// <summary>Called before an item is removed.</summary>
        protected virtual void OnRemove(int index, T value)
        {
        }

        protected virtual void OnInsertComplete(int index, T value)
        {
        }

        protected virtual void OnRemoveComplete(int index, T value)
        {
        }

        protected virtual void OnSetComplete(int index, T oldValue, T newValue)
        {
        }

        protected virtual void OnListChanged(ListChangedEventArgs e)
        {
            ListChanged?.Invoke(this, e);
        }
    }
}
