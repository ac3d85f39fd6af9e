using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Helpers.MVVM
{
    /// <summary>
    /// An ObservableCollection that also raises a Reset when a property of one of its items changes.
    /// </summary>
    public class TrulyObservableCollection<T> : ObservableCollection<T> where T : INotifyPropertyChanged
    {
        /// <summary>
        /// Adds all items; with notify a single Reset is raised at the end, otherwise none.
        /// </summary>
        public void AddRange(IEnumerable<T> items, bool notify)
        {
            foreach (var item in items.ToList())
            {
                Items.Add(item);
                item.PropertyChanged += ItemPropertyChanged;
            }

            if (notify)
                RaiseReset();
        }

        /// <summary>
        /// Removes all items. It works on a copy, so the items may be this collection itself.
        /// </summary>
        public void RemoveRange(IEnumerable<T> items, bool notify)
        {
            foreach (var item in items.ToList())
            {
                if (Items.Remove(item))
                    item.PropertyChanged -= ItemPropertyChanged;
            }

            if (notify)
                RaiseReset();
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.PropertyChanged += ItemPropertyChanged;
        }

        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= ItemPropertyChanged;
            base.RemoveItem(index);
        }

        protected override void SetItem(int index, T item)
        {
            this[index].PropertyChanged -= ItemPropertyChanged;
            base.SetItem(index, item);
            item.PropertyChanged += ItemPropertyChanged;
        }

        protected override void ClearItems()
        {
            foreach (var item in Items)
                item.PropertyChanged -= ItemPropertyChanged;
            base.ClearItems();
        }

        private void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
