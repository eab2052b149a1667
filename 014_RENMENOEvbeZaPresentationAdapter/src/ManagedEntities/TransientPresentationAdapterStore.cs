/*
 * Holds presentation adapters in memory, grouped by managed entity id, with any number of adapters
 * allowed per id. Add creates a group on first use. Removing one adapter deletes its group once
 * the group is empty and then disconnects the adapter. Lookups by id return copies, and Count
 * totals the adapters across all groups.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
    class TransientPresentationAdapterStore : IPresentationAdapterStore
    {
        /// <summary>
        /// Maps each managed entity id to a list of its adapters; an id is present only while its
        /// list has at least one adapter, unless Add and Remove are bypassed.
        /// </summary>
        private Dictionary<long, IList<IInternalManagedEntityAdapter>> StoredPresenters
        {
            get;
            set;
        }

        public TransientPresentationAdapterStore()
        {
            StoredPresenters = new Dictionary<long, IList<IInternalManagedEntityAdapter>>();
        }

        public bool ContainsAdapter(long managedEntityId, Type type)
        {
            return false;
        }

        public bool ContainsAdapterFor(long managedEntityId)
        {
            return StoredPresenters.ContainsKey(managedEntityId);
        }

        public IManagedEntityPresentationAdapter GetAdapter(long managedEntityId, Type type)
        {
            return null;
        }

        public void Add(long managedEntityId, IInternalManagedEntityAdapter adapter)
        {
            // Creates the list lazily, so the first adapter for an id also creates its key.
            if (!StoredPresenters.ContainsKey(managedEntityId))
            {
                StoredPresenters.Add(managedEntityId, new List<IInternalManagedEntityAdapter>());
            }
            StoredPresenters[managedEntityId].Add(adapter);
        }

        public void Remove(IInternalManagedEntityAdapter adapter)
        {
            // The indexer throws KeyNotFoundException if no adapter was ever added for this id.
            StoredPresenters[adapter.ManagedEntityId].Remove(adapter);

            // Dropping the empty group keeps ContainsAdapterFor false once the last adapter for an
            // id is gone.
            if (StoredPresenters[adapter.ManagedEntityId].Count == 0)
            {
                StoredPresenters.Remove(adapter.ManagedEntityId);
            }

            // Disconnect runs only after the adapter is out of the store.
            adapter.Disconnect();
        }

        public void Remove(long managedId)
        {
            // Removes the whole group at once, and unlike Remove(adapter) it does not call
            // Disconnect on the adapters it drops.
            StoredPresenters.Remove(managedId);
        }

        public IList<IInternalManagedEntityAdapter> GetPresentersForId(long managedId)
        {
            if (StoredPresenters.ContainsKey(managedId))
            {
                // ToList returns a new list, so callers can remove adapters from the store while
                // walking the result.
                return StoredPresenters[managedId].ToList();
            }
            return new List<IInternalManagedEntityAdapter>();
        }

        public void Clear()
        {
            StoredPresenters.Clear();
        }


        public void VisitAll(Action<IManagedEntityPresentationAdapter> visitor)
        {
            // The visitor must not add or remove adapters during the walk, since changing the
            // dictionary or a group list while enumerating throws InvalidOperationException.
            foreach (var pair in StoredPresenters)
            {
                foreach (var presentationAdapter in pair.Value)
                {
                    visitor(presentationAdapter);
                }
            }
        }

        public int Count
        {
            // Counts adapters rather than ids: id 1 with two adapters plus id 5 with one gives 3.
            get { return StoredPresenters.Values.Sum(x=>x.Count); }
        }
    }
}
