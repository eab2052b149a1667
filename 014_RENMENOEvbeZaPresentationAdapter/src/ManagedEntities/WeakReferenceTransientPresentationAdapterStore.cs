/*
 * Holds weakly referenced presentation adapters grouped first by managed entity id and then by
 * adapter id, so the store itself does not keep them from being garbage-collected. Every access to
 * the nested dictionaries takes one lock, because a timer fires once a minute on another thread
 * and sweeps dead references in batches. Dispose stops the timer but leaves the stored entries in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities {
    internal class WeakReferenceTransientPresentationAdapterStore : IPresentationAdapterStore, IDisposable {
        private Dictionary<long, Dictionary<long, WeakReference>> StoredPresenters { get; set; }
        private object locker = new object();

        private System.Timers.Timer collectionTimer;
        private int storedPresentationAdaptersCount;
        private int manuallyRemovedReferencesCount;
        private volatile int collectedDeadReferencesCount;
        public WeakReferenceTransientPresentationAdapterStore() {
            StoredPresenters = new Dictionary<long, Dictionary<long, WeakReference>>();
            // Add a timer so that cleanup only happens once per minute
            collectionTimer = new System.Timers.Timer();
            collectionTimer.AutoReset = true;
            collectionTimer.Interval = TimeSpan.FromMinutes(1).TotalMilliseconds;
            collectionTimer.Elapsed += OnCollectionTimerElapsed;
            collectionTimer.Enabled = true;
        }

        private void OnCollectionTimerElapsed(object sender, ElapsedEventArgs e) {
            ExecuteCleanUp();
        }

        public IManagedEntityPresentationAdapter GetAdapter(long managedEntityId, Type type) {
            return null;
        }

        public void Add(long managedEntityId, IInternalManagedEntityAdapter adapter) {
            lock (locker) {
                if (!StoredPresenters.ContainsKey(managedEntityId)) {
                    StoredPresenters.Add(managedEntityId, new Dictionary<long, WeakReference>());
                }
                // Dictionary.Add throws if this adapter id is already stored under the entity;
                // passing false makes it a short weak reference, so the adapter can be collected
                // without resurrection being tracked.
                StoredPresenters[managedEntityId].Add(adapter.AdapterId, new WeakReference(adapter, false));
                storedPresentationAdaptersCount++;
            }
        }

        public void Remove(IInternalManagedEntityAdapter adapter) {
            lock (locker) {
                // The indexer throws KeyNotFoundException if the entity has no entry; an emptied
                // inner dictionary is then dropped so the entity key does not linger, and
                // Disconnect runs while the lock is still held.
                StoredPresenters[adapter.ManagedEntityId].Remove(adapter.AdapterId);
                manuallyRemovedReferencesCount++;
                if (StoredPresenters[adapter.ManagedEntityId].Count == 0) {
                    StoredPresenters.Remove(adapter.ManagedEntityId);
                }
                adapter.Disconnect();
            }
        }

        public void Remove(long managedId) {
            lock (locker) {
                // Only live references are added to the manual-removal count, and dead ones are
                // dropped without being counted; the indexer throws if managedId is absent.
                var numAlive = StoredPresenters[managedId].Values.Where(x => x.IsAlive).Count();
                StoredPresenters.Remove(managedId);
                manuallyRemovedReferencesCount += numAlive;
            }
        }

        public System.Collections.Generic.IList<IInternalManagedEntityAdapter> GetPresentersForId(long managedId) {
            lock (locker) {
                return InternalGetPresentersForId(managedId);
            }
        }

        /// <summary>
        /// Callers must hold locker. Each Target is read once and nulls are filtered out, so the
        /// list holds strong references that keep those adapters alive while the caller uses them;
        /// an unknown id gives an empty list.
        /// </summary>
        private System.Collections.Generic.IList<IInternalManagedEntityAdapter> InternalGetPresentersForId(long managedId) {
            if (StoredPresenters.ContainsKey(managedId)) {
                var values = StoredPresenters[managedId].Values;
                return (values.Select(x => (IInternalManagedEntityAdapter)x.Target)
                              .Where(x => x != null)).ToList();
            } else {
                return new List<IInternalManagedEntityAdapter>();
            }
        }


        public void Clear() {
            lock (locker) {
                StoredPresenters.Clear();
            }
        }

        public void VisitAll(Action<IManagedEntityPresentationAdapter> visitor) {
            lock (locker) {
                // The visitor runs under the lock while Keys is being enumerated, so it must not
                // add or remove store entries.
                foreach (var managedId in StoredPresenters.Keys) {
                    var presenters = InternalGetPresentersForId(managedId);
                    presenters.Cast<IManagedEntityPresentationAdapter>()
                                      .Iter(x => visitor(x));
                }
            }
        }

        public int Count {
            get {
                lock (locker) {
                    // This total includes dead references the timer has not yet swept, so it can
                    // exceed the number of live adapters.
                    return StoredPresenters.Values.Sum(x => x.Count);
                }
            }
        }

        private void ExecuteCleanUp() {
            try {
                lock (locker) {
                    var itemsToCleanup = StoredPresenters.Select(x => new { ManagedId = x.Key,
                        AdapterIds = x.Value
                                      .Where(y => !y.Value.IsAlive)
                                      .Select(y => y.Key)
                                      .ToList() }
                    ).Where(x => x.AdapterIds.Count > 0).ToList();
                    int toRemoveCount = 0;
                    itemsToCleanup.Iter(x => toRemoveCount += x.AdapterIds.Count);
                    // The sweep removes dead references only when there are more than ten: with 10
                    // dead nothing is removed, and with 11 all 11 go and any emptied entity
                    // entries are dropped.
                    if(toRemoveCount > 10) {
                        itemsToCleanup.Iter(x => x.AdapterIds.Iter(y => StoredPresenters[x.ManagedId].Remove(y)));
                        var idToRemove = StoredPresenters.Where(x => x.Value.Count == 0).Select(x => x.Key).ToList();
                        idToRemove.Iter(x => StoredPresenters.Remove(x));

                        collectedDeadReferencesCount += toRemoveCount;
                    }
                }
            } catch (Exception ex) {
                throw new Exception("Error during WeakReference cleanup", ex);
            }
        }

        public void Dispose() {
            collectionTimer.Elapsed -= OnCollectionTimerElapsed;
            collectionTimer.Dispose();
        }
    }
}
