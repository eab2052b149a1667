/*
 * Index item with a key and a list of children, which the internal constructor sets to an empty
 * list.
 */
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Domain.ObjectIndices
{
    public abstract class HierarchicalIndexItemBase<TKey, TChildren> : IndexItemBase<TKey>
    {
      public IList<TChildren> Items { get; set; }

      internal HierarchicalIndexItemBase()
        : base()
      {
        Items = new List<TChildren>();
      }
    }
}
