using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// Wraps over an IList class and provides basic notifying events. Why do not use ObservableCollection?
    /// The wrapped class provides great potential towards the derived calsses. So, they can inherit
    /// observable behavior of this class while using another collection class like List or Dictionary.
    /// The latter does not implement any kind of Notifications and will not ever provide.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class NotifyingArrayList<T> : INotifyingList<T>
    {
        // called when underlying collection changes
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        // use this constructor for calls from WPF, to bind to some listbox or so...
        public NotifyingArrayList()
        {
            this.theList = new List<T>();
        }
        
        // use this constructor to wrap over underlying collections, for example Dictionary<Key,T> dict
        // new NotifyingCollection<T>(dict.Values);
        public NotifyingArrayList(IList<T> toWrap)
        {
            // The list is wrapped, not copied; changes made directly to it raise no event here.
            this.theList = toWrap;
        }

        public int IndexOf(T item)
        {
            return this.theList.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            this.theList.Insert(index, item);
            // Events are raised only after the list has changed, so handlers already see the new
            // state.
            if (this.CollectionChanged != null)
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void RemoveAt(int index)
        {
            // The item is read before removal so the Remove event can report it with its old
            // index.
            T item = this.theList[index];
            this.theList.RemoveAt(index);
            if (this.CollectionChanged != null)
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        public T this[int index]
        {
            get
            {
                return this.theList[index];
            }
            set
            {
                // Reads the old item first so the Replace event can carry both the new and the old
                // item.
                T oldItem = this.theList[index];
                this.theList[index] = value;
                if (this.CollectionChanged != null)
                    this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
            }
        }

        public void Add(T item)
        {
            this.theList.Add(item);
            // The Add event here has no index, unlike the one raised by Insert.
            if (this.CollectionChanged != null)
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        public void Clear()
        {
            this.theList.Clear();
            // Reset carries no items, so listeners must reread the whole list.
            if (this.CollectionChanged != null)
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public bool Contains(T item)
        {
            return this.theList.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            this.theList.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.theList.Count; }
        }

        public bool IsReadOnly
        {
            get { return this.theList.IsReadOnly; }
        }

        public bool Remove(T item)
        {
            // The index is taken before removal because it is unknown afterwards; Remove drops the
            // first equal item, which is the one IndexOf finds.
            int loc = this.theList.IndexOf(item);
            bool result = this.theList.Remove(item);
            if (result && this.CollectionChanged != null)
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, loc));
            return result;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.theList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.theList.GetEnumerator();
        }

        /// <summary>
        /// Simple helper for non-CoVariance countries.
        /// </summary>
        /// <typeparam name="V"></typeparam>
        /// <param name="toWrap"></param>
        /// <returns></returns>
        private static NotifyingArrayList<V> Wrap<V>(IList<V> toWrap)
        {
            return new NotifyingArrayList<V>(toWrap);
        }

        #region "needed for databinding, so compatible with framework controll elements"

        int IList.Add(object value)
        {
            this.Add((T)value);
            // Returns the first index of an equal item, which is not the new position if an equal
            // item was already there.
            return this.IndexOf((T)value);
        }

        bool IList.Contains(object value)
        {
            // The cast throws for a value of another type instead of returning false.
            return this.Contains((T)value);
        }

        int IList.IndexOf(object value)
        {
            return this.IndexOf((T)value);
        }

        void IList.Insert(int index, object value)
        {
            this.Insert(index, (T)value);
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        void IList.Remove(object value)
        {
            this.Remove((T)value);
        }

        object IList.this[int index]
        {
            get
            {
                return this[index];
            }
            set
            {
                this[index] = (T)value;
            }
        }

        void ICollection.CopyTo(Array array, int index)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Copies item by item through Array.SetValue so arrays of any element type can be
                // filled.
                array.SetValue(this.theList[i], i + index);
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            // The list itself serves as the lock object.
            get { return this; }
        }
        #endregion

        private IList<T> theList;

    }
}
