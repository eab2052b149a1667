using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace RENMENO.EvbeZa.Common
{
    /// <summary>
    /// A list that raises CollectionChanged when it changes. The members that IList and IList&lt;T&gt;
    /// both declare are declared again, so calls on this interface are not ambiguous.
    /// </summary>
    public interface INotifyingList<T> : IList<T>, IList, INotifyCollectionChanged
    {
        new T this[int index] { get; set; }
        new int Count { get; }
        new bool IsReadOnly { get; }
        new void Clear();
        new void RemoveAt(int index);
    }
}
