using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    /// <summary>
    /// Generic Store for ManagedEntities without KeepAliveToken - handles
    /// all entities with WeakReference
    /// </summary>
    public class WeakReferenceEntityStore : IEntityStore, IDisposable
    {
        private EventHandler<ManagedEntityLifecycleEventArgs> entityLifecycleEvent;

        /// <summary>
        /// EventHandler for Add and Remove Operations
        /// </summary>
        public event EventHandler<ManagedEntityLifecycleEventArgs> EntityLifecycleEvent
        {
            add
            {
                EventHandler<ManagedEntityLifecycleEventArgs> eventHandler;
                // Lock-free subscribe: combine the handler with a snapshot and publish it only if
                // no other thread has swapped the field in the meantime; otherwise retry with the
                // newer value.
                EventHandler<ManagedEntityLifecycleEventArgs> entityLifecycleEvent = this.entityLifecycleEvent;
                do
                {
                    eventHandler = entityLifecycleEvent;
                    EventHandler<ManagedEntityLifecycleEventArgs> handler2 = (EventHandler<ManagedEntityLifecycleEventArgs>)Delegate.Combine(eventHandler, value);
                    entityLifecycleEvent = Interlocked.CompareExchange<EventHandler<ManagedEntityLifecycleEventArgs>>(ref this.entityLifecycleEvent, handler2, eventHandler);
                }
                while (entityLifecycleEvent != eventHandler);
            }
            remove
            {
                EventHandler<ManagedEntityLifecycleEventArgs> eventHandler;
                // Same compare-and-swap loop as add, so that concurrent unsubscribes do not lose
                // each other's changes.
                EventHandler<ManagedEntityLifecycleEventArgs> entityLifecycleEvent = this.entityLifecycleEvent;
                do
                {
                    eventHandler = entityLifecycleEvent;
                    EventHandler<ManagedEntityLifecycleEventArgs> handler2 = (EventHandler<ManagedEntityLifecycleEventArgs>)Delegate.Remove(eventHandler, value);
                    entityLifecycleEvent = Interlocked.CompareExchange<EventHandler<ManagedEntityLifecycleEventArgs>>(ref this.entityLifecycleEvent, handler2, eventHandler);
                }
                while (entityLifecycleEvent != eventHandler);
            }
        }

        /// <summary>
        /// Gets or sets the managed entities.
        /// </summary>
        /// <value>The managed entities.</value>
        private Dictionary<long, WeakReference> ManagedEntities { get; set; }

        /// <summary>
        /// The CleanUpTimer
        /// </summary>
        private System.Timers.Timer collectionTimer;

        /// <summary>
        /// The locker
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// statistical data for stored references
        /// </summary>
        private int storedEntitiesCount;

        /// <summary>
        /// statistical data for removed references
        /// </summary>
        private int removedReferencesCount;

        /// <summary>
        /// statistical data for collected references
        /// </summary>
        private volatile int collectedReferencesCount;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeakReferenceEntityStore" /> class.
        /// </summary>
        public WeakReferenceEntityStore()
        {
            ManagedEntities = new Dictionary<long, WeakReference>();

            collectionTimer = new System.Timers.Timer();
            collectionTimer.AutoReset = true;
            // 0.2 minutes gives an interval of 12000 ms, so cleanup runs every 12 seconds on a
            // thread-pool thread.
            collectionTimer.Interval = (int)TimeSpan.FromMinutes(0.2).TotalMilliseconds;
            collectionTimer.Elapsed += this.OnCollectionTimerElapsed;
            collectionTimer.Enabled = true;
        }

        /// <summary>
        /// Called when the collection timer elapsed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnCollectionTimerElapsed(object sender, ElapsedEventArgs e)
        {
            ExecuteCleanUp();
        }

        #region IEntityStore Members

        /// <summary>
        /// Stores the ManagedEntity.
        /// </summary>
        /// <param name="entity">The cache item.</param>
        public void Add(IManagedEntity entity)
        {
            lock (locker)
            {
                // Adding an id that is already stored does nothing: the first reference is kept,
                // and no event is raised and no count changes. ManagedId must have a value, or
                // reading .Value throws.
                if (!ManagedEntities.ContainsKey(entity.ManagedId.Value))
                {
                    ManagedEntities.Add(entity.ManagedId.Value, new WeakReference(entity));

                    // Handlers run inside the lock, so a handler that blocks holds up every other
                    // store operation, including the cleanup timer.
                    if (entityLifecycleEvent != null)
                        entityLifecycleEvent(this, ManagedEntityLifecycleEventArgs.CreateAdded(entity.ManagedId.Value));

                    storedEntitiesCount++;
                }
            }
        }

        /// <summary>
        /// Gets the ManagedEntity with the assigned id.
        /// </summary>
        /// <param name="managedId">The managed id.</param>
        public IManagedEntity Get(long managedId)
        {
            lock (locker)
            {
                return InternalGet(managedId);
            }
        }

        public T Get<T>(long managedId)
            where T : IManagedEntity
        {
            lock (locker)
            {
                IManagedEntity managedEntity = InternalGet(managedId);
                // The entity must be assignable to T, so a subclass of T or an implemented
                // interface type is accepted.
                if (managedEntity is T)
                {
                    return (T)managedEntity;
                }
                else
                {
                    throw new InvalidOperationException("Entity is of different type: " + managedEntity.GetType().FullName);
                }
            }
        }

        public KeepAliveToken GetForKeepAliveTokenFor(long managedId)
        {
            lock (locker)
            {
                IManagedEntity managedEntity = InternalGet(managedId);
                // InternalGet throws when nothing is found, so this null branch does not fire on a
                // missing entity; the exception comes from InternalGet instead.
                if (managedEntity != null)
                {
                    return new KeepAliveToken(managedEntity);
                }
            }
            throw new InvalidOperationException(string.Format("No entity with Id {0} found", managedId));
        }

        /// <summary>
        /// Since the EntityStore is without KeepAliveToken - handling all entities with weakreference - the method returns a
        /// token for the passed entity
        /// </summary>
        /// <param name="managedEntity"></param>
        /// <returns></returns>
        public KeepAliveToken GetForKeepAliveTokenFor(IManagedEntity managedEntity)
        {
            // The entity is not checked against the store; a token is made for any instance passed
            // in.
            return new KeepAliveToken(managedEntity);
        }

        private IManagedEntity InternalGet(long managedId)
        {
            if (ManagedEntities.ContainsKey(managedId))
            {
                // A present key can still point to a collected entity until cleanup removes it, so
                // a dead target is reported the same way as an unknown id.
                IManagedEntity entity = (IManagedEntity)ManagedEntities[managedId].Target;

                if (entity != null)
                {
                    return entity;
                }
            }
            throw new InvalidOperationException(string.Format("No entity with Id {0} found", managedId));
        }

        /// <summary>
        /// Attaches the specified managed entity.
        /// </summary>
        /// <param name="entity">The managed entity.</param>
        public void Attach(IManagedEntity entity)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Removes the managed entity specified by managed id from the cache.
        /// </summary>
        /// <param name="managedId">The managed id.</param>
        public void Remove(long managedId)
        {
            lock (locker)
            {
                bool isRemoved = ManagedEntities.Remove(managedId);

                // The event fires only if the key was present, but the removal count goes up on
                // every call, including for unknown ids.
                if (isRemoved && entityLifecycleEvent != null)
                    entityLifecycleEvent(this, ManagedEntityLifecycleEventArgs.CreateRemoved(managedId));

                removedReferencesCount++;

            }
        }

        /// <summary>
        /// Gets the <see cref="IManagedEntity"/> with the specified managed id.
        /// </summary>
        public IManagedEntity this[long managedId]
        {
            get
            {
                lock (locker)
                {
                    return InternalGet(managedId);
                }
            }
        }
        #endregion

        /// <summary>
        /// Executes the cleaning up of the WeakReferences
        /// </summary>
        private void ExecuteCleanUp()
        {
            try
            {
                lock (locker)
                {
                    // The ids are copied into a list first, because removing entries while
                    // enumerating the dictionary would invalidate the enumeration.
                    List<long> notAlive = ManagedEntities.Where(x => x.Value.IsAlive == false).Select(x => x.Key).ToList();

                    // Dead entries are purged only once more than 100 have built up; with 100 or
                    // fewer the dictionary is left as it is.
                    if (notAlive.Count > 100)
                    {
                        notAlive.ForEach(x => ManagedEntities.Remove(x));
                        collectedReferencesCount += notAlive.Count;
                    }
                }
            }
            catch (Exception ex)
            {
                // This runs on a timer thread, so the wrapped exception goes to the timer rather
                // than to any caller of the store.
                throw new Exception("Error during Weakreference collection", ex);
            }
        }

        public void Dispose()
        {
            // The handler is detached before disposal so that the store no longer receives ticks
            // from the timer.
            collectionTimer.Elapsed -= this.OnCollectionTimerElapsed;
            collectionTimer.Dispose();
        }
    }
}
