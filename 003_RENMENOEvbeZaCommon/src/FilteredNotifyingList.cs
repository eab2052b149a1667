using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Represents a view on a base collection. Does not update theBaseList when _theList
    /// is modified. Implements INotifyingList, that one can databind the FilteredNotifyingList
    /// to some UI element, like a Listbox or so.
    /// </summary>
    /// <typeparam name="T">the basic element type</typeparam>
    public class FilteredNotifyingList<T> : NotifyingArrayList<T>, IDisposable
    {
        /// <summary>
        /// Kept so Dispose can unsubscribe from the same collection.
        /// </summary>
        private INotifyCollectionChanged _baseCollection;

        /// <summary>
        /// Every view needs a base collection.
        /// </summary>
        public FilteredNotifyingList(INotifyCollectionChanged baseCollection)
        {
            _baseCollection = baseCollection;

            // Existing items are copied only when the source is enumerable; otherwise the view
            // starts empty.
            if (_baseCollection is IEnumerable)
            {
                var baseCollectionEnumerable = _baseCollection as IEnumerable;
                this.AddItemsFiltered(baseCollectionEnumerable);
            }
            // Subscribing keeps this view reachable from the base collection until Dispose is
            // called.
            baseCollection.CollectionChanged += this.OnBaseCollectionChanged;
            return;
        }

        private void AddItemsFiltered(IEnumerable items)
        {
            // OfType acts as the filter: only items of type T are taken, and nulls are skipped.
            foreach (var item in items.OfType<T>())
            {
                this.Add(item);
            }
            return;
        }

        private void RemoveItemsFiltered(IEnumerable items)
        {
            foreach (var item in items.OfType<T>())
            {
                // Removes one equal item per removed base item, so duplicates stay in step one by
                // one.
                this.Remove(item);
            }
            return;
        }

        public new IEnumerator GetEnumerator()
        {
            return base.GetEnumerator();
        }

        private void OnBaseCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.Clear();
                if (_baseCollection is IEnumerable)
                    this.AddItemsFiltered(_baseCollection as IEnumerable);
                return;
            }
            // New items are always appended at the end, whatever their position in the base
            // collection.
            if (e.NewItems != null)
                this.AddItemsFiltered(e.NewItems);

            // A replace carries both new and old items; the new ones are added before the old ones
            // are removed.
            if (e.OldItems != null)
                this.RemoveItemsFiltered(e.OldItems);
        }

        /// <summary>
        /// We need this because we have to emulate removed views in order to allow deterministic
        /// garbage collection. The base collection does not know of us, and of none of them, so
        /// we must properly unwind. This method must be called as soon as any one will not need
        /// instances of this class anymore.
        /// </summary>
        public void Dispose()
        {
            // Without this the base collection keeps a reference to the view and goes on updating
            // it.
            _baseCollection.CollectionChanged -= this.OnBaseCollectionChanged;
        }
    }
}
