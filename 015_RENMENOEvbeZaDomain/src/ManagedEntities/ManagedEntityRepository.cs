using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities.Reflection;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    /// <summary>
    /// Basic repository implementation.
    /// Forwards synchronous execution and accessing the managed entities
    /// </summary>
    public class ManagedEntityRepository : IDisposable, IManagedEntityRepository
    {
        /// <summary>
        /// Holds all entities managed by this repository
        /// </summary>
        IEntityStore EntityStore { get; set; }

        /// <summary>
        /// Used to forward changes on properties to registered receivers
        /// </summary>
        IPropertyInvoker propertyInvoker;

        /// <summary>
        /// Used for syncing access through multiple threads
        /// </summary>
        private object syncRoot = new object();

        /// <summary>
        /// Defines an action to be executed after syncAction has been executed on the
        /// repository if syncAction has been executed through ExecuteSyncWithPostAction
        /// </summary>
        public Action PostAction { get; set; }


        /// <summary>
        /// Initialzes the content of the three collections holding managed entities,
        /// listens to the managed entities property changed event and eventually branch
        /// the event to registered receivers.
        /// </summary>
        public ManagedEntityRepository()
        {
            // A no-op default lets ExecuteSyncWithPostAction call PostAction without a null check.
            this.PostAction = () => { };
            this.EntityStore = new WeakReferenceEntityStore();
            this.EntityStore.EntityLifecycleEvent += this.OnEntityStoreEntityLifecycleEvent;
            // The invoker resolves ids through the store, so property access sees the same
            // entities that the repository holds.
            this.propertyInvoker = new PropertyInvokerWithCache(this.EntityStore.Get);
        }

        private void TransactionManagerCommitted(object sender, TransactionCommittedEventArgs e)
        {
            // Runs while the lock is held, so handlers run synchronously on the caller's thread
            // inside the transaction.
            if (EntityChanged != null)
                EntityChanged(this, new ManagedEntityChangedEventArgs(e.CommitedItems));
        }

        /// <summary>
        /// Raise the entity creation event.
        /// </summary>
        /// <param name="sender">The sender is the ManagedEntityRepository,</param>
        /// <param name="e">Describes the Entity associated with the event</param>
        private void OnEntityStoreEntityLifecycleEvent(object sender, ManagedEntityLifecycleEventArgs e)
        {
            if (EntityLifecycleEvent != null)
                EntityLifecycleEvent(this, e);
        }

        /// <summary>
        /// Adds an entity to this repository
        /// </summary>
        /// <param name="entity">The entity to add</param>
        public void Add(IManagedEntity entity)
        {
            this.EntityStore.Add(entity);
        }

        /// <summary>
        /// Removes an entity from this repository
        /// </summary>
        /// <param name="managedId">The entity's id to remove</param>
        public void Remove(long managedId)
        {
            this.EntityStore.Remove(managedId);
        }

        /// <summary>
        /// Gets an entity with the specified managedId.
        /// </summary>
        /// <param name="managedId">Id to look for</param>
        /// <returns>Entity with the specified id</returns>
        public IManagedEntity Get(long managedId)
        {
            return this.EntityStore.Get(managedId);
        }

        /// <summary>
        /// Returns a token that can be used for keeping certina
        /// entity being alive as long as the token is alive
        /// </summary>
        /// <param name="managedId">ManagedId of the entity the token should represent</param>
        /// <returns>Token to keep an entity alive</returns>
        public KeepAliveToken GetForKeepAliveTokenFor(long managedId)
        {
            return this.EntityStore.GetForKeepAliveTokenFor(managedId);
        }

        /// <summary>
        /// Returns a token that can be used for keeping certina
        /// entity being alive as long as the token is alive
        /// </summary>
        /// <param name="entity">The entity the token should represent</param>
        /// <returns>Token to keep an entity alive</returns>
        public KeepAliveToken GetForKeepAliveTokenFor(IManagedEntity entity)
        {
            return this.EntityStore.GetForKeepAliveTokenFor(entity);
        }

        /// <summary>
        /// Gets an entity with the specified managedId.
        /// </summary>
        /// <typeparam name="T">Tye of entity to return.</typeparam>
        /// <param name="managedId">Id of entity to return.</param>
        /// <returns>Entity with the specified managedId.</returns>
        public T Get<T>(long managedId) where T : IManagedEntity
        {
            return this.EntityStore.Get<T>(managedId);
        }

        /// <summary>
        /// Gets all children for a property
        /// </summary>
        /// <param name="parentId">Id of the parent where the property belongs to</param>
        /// <param name="onProperty">Lookup property</param>
        /// <returns>all ids of the children on the parent for the given property</returns>
        public long[] GetChildrenFor(long parentId, string onProperty)
        {
            // The property must hold an enumerable of managed entities that all have a ManagedId.
            // Otherwise the cast or the .Value access throws.
            var collection = (System.Collections.IEnumerable)this.propertyInvoker.GetValue(this.Get(parentId), onProperty);
            IList<long> retVal = new List<long>();
            foreach (IManagedEntity entity in collection)
            {
                retVal.Add(entity.ManagedId.Value);
            }
            return retVal.ToArray();
        }

        /// <summary>
        /// Gets the values of each of the properties for on entity specified by a given ID
        /// </summary>
        /// <param name="managedId">ID of the entity</param>
        /// <param name="properties">list of the properties</param>
        /// <returns>list of the results in the order of the properties</returns>
        public IList<Tuple<String, Object>> GetValuesFor(long managedId, IEnumerable<string> properties)
        {
            IList<Tuple<String, Object>> result = new List<Tuple<string, object>>();

            // The result list is filled inside the lock, so all values come from one consistent
            // snapshot.
            this.ExecuteSync((ITransactionalEnvironment env) =>
            {
                var source = env.GetEntity(managedId);
                foreach (var property in properties)
                {
                    result.Add(Tuple.Create<String, Object>(property, env.GetValue(source, property)));
                }
            });

            return result;
        }

        /// <summary>
        /// Executes a method that handles synchronous property changes on managed entities.
        /// Once the method has finished all changes will be commited.
        /// </summary>
        /// <param name="syncAction">The method to execute.</param>
        public void ExecuteSync(Action<ITransactionalEnvironment> syncAction)
        {
            EntityEventLookup changedItems = new EntityEventLookup();

            lock (this.syncRoot)
            {
                // OnPropertySet is shared state on the invoker. It is valid only inside the lock,
                // where it routes every change of this transaction into changedItems.
                this.propertyInvoker.OnPropertySet = changedItems.Add;

                try
                {
                    // If syncAction throws, the changes already made stay in place, but no change
                    // event is raised.
                    syncAction(CreateEnvironment());

                    // An action that changes no value raises no event. SetValueIfDifferent skips
                    // writes where the value is equal.
                    if (changedItems.Count > 0)
                        TransactionManagerCommitted(this, new TransactionCommittedEventArgs(changedItems));
                }
                finally
                {
                    // The handler is detached even after an exception, so later writes outside a
                    // transaction are not recorded into a stale lookup.
                    this.propertyInvoker.OnPropertySet = null;
                }
            }
        }

        /// <summary>
        /// Executes a method that handles synchronous property changes on managed entities.
        /// Once the method has finished all changes will be commited followed by
        /// calling the PostAction delegate
        /// </summary>
        /// <param name="syncAction">The method to execute.</param>
        public void ExecuteSyncWithPostAction(Action<ITransactionalEnvironment> syncAction)
        {
            EntityEventLookup changedItems = new EntityEventLookup();

            lock (this.syncRoot)
            {
                this.propertyInvoker.OnPropertySet = changedItems.Add;
                try
                {
                    syncAction(CreateEnvironment());

                    if (changedItems.Count > 0)
                        TransactionManagerCommitted(this, new TransactionCommittedEventArgs(changedItems));

                    // PostAction runs after the change event and still inside the lock. It is
                    // skipped if syncAction throws.
                    this.PostAction();
                }
                finally
                {
                    this.propertyInvoker.OnPropertySet = null;
                }
            }
        }

        /// <summary>
        /// Executes a method that handles asynchronous property changes on managed entities.
        /// Once the method has finished all changes will be commited.
        /// </summary>
        /// <param name="asyncAction">The method to execute.</param>
        public void ExecuteAsync(Action<ITransactionalEnvironment> asyncAction)
        {
            EntityEventLookup changedItems = new EntityEventLookup();

            // Despite the name, this runs synchronously under the same lock, just like
            // ExecuteSync.
            lock (syncRoot)
            {
                this.propertyInvoker.OnPropertySet = changedItems.Add;
                try
                {
                    asyncAction(CreateEnvironment());

                    if (changedItems.Count > 0)
                        TransactionManagerCommitted(this, new TransactionCommittedEventArgs(changedItems));
                }
                finally
                {
                    this.propertyInvoker.OnPropertySet = null;
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Removes all event handler from the collections entity event
        /// handler method.
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing first means no lifecycle event is forwarded while the store is being
            // disposed.
            this.EntityStore.EntityLifecycleEvent -= this.OnEntityStoreEntityLifecycleEvent;
            if (this.EntityStore is IDisposable)
                ((IDisposable)this.EntityStore).Dispose();
        }

        #endregion


        #region IManagedEntityRepository Members

        public event EventHandler<ManagedEntityChangedEventArgs> EntityChanged;
        public event EventHandler<ManagedEntityLifecycleEventArgs> EntityLifecycleEvent;

        #endregion

        /// <summary>
        /// Exposes an interface for setting and getting properties on managed entities
        /// by using reflection.
        /// </summary>
        private class TransactionalEnvironment : ITransactionalEnvironment
        {
            /// <summary>
            /// Used for internal linking of function pointers
            /// </summary>
            private Func<object, string, Object> fnGet;

            /// <summary>
            /// Used for internal linking of function pointers
            /// </summary>
            private Action<object, string, Object> actSetVal;

            /// <summary>
            /// Used for internal linking of function pointers
            /// </summary>
            private Func<long, IManagedEntity> fnGetEntity;

            /// <summary>
            /// Gets the value for an entity on a property specified by a property name.
            /// </summary>
            /// <param name="source">The entity which is accessed</param>
            /// <param name="property">Property name where the value should be returned</param>
            /// <returns></returns>
            public object GetValue(object source, string property)
            {
                return this.fnGet(source, property);
            }

            /// <summary>
            /// Sets the value for an entity on a property specified by a property name.
            /// </summary>
            /// <param name="target">The entity which property should be set.</param>
            /// <param name="property">Name of the property where value should be set</param>
            /// <param name="value">Value that should be set</param>
            public void SetValue(object target, string property, object value)
            {
                this.actSetVal(target, property, value);
            }

            /// <summary>
            /// Gets the managed entity mapped to the provided id
            /// </summary>
            /// <param name="managedId">id to get the entity back</param>
            /// <returns>entity corresponding to the given id</returns>
            public IManagedEntity GetEntity(long managedId)
            {
                return this.fnGetEntity(managedId);
            }

            /// <summary>
            /// Returns whether the allocated transaction had been
            /// aborted or not. 
            /// NOTE: This implementation does not support canceling
            /// of transactions, therefore returning always 'false'.
            /// </summary>
            public bool IsAborted
            {
                // Nothing can cancel a transaction, so callers always see false.
                get { return false; }
            }

            /// <summary>
            /// Creates a new transaction for a repository to pass in methods regarding
            /// a managed repository
            /// </summary>
            /// <param name="fnGet">function pointer to get values</param>
            /// <param name="actSetVal">function pointer to set values</param>
            /// <param name="fnGetEntity">function pointer to entities</param>
            /// <returns>the created transaction</returns>
            public static TransactionalEnvironment Create(Func<object, string, Object> fnGet, Action<object, string, Object> actSetVal, Func<long, IManagedEntity> fnGetEntity)
            {
                return new TransactionalEnvironment() { actSetVal = actSetVal, fnGet = fnGet, fnGetEntity = fnGetEntity };
            }
        }

        /// <summary>
        /// Generates the transaction interface for internal operation in other methods
        /// allowing multiple storage implementations.
        /// </summary>
        /// <returns>the transaction to be passed in a method</returns>
        private ITransactionalEnvironment CreateEnvironment()
        {
            // Writes go through SetValueIfDifferent, so assigning an equal value does not count as
            // a change.
            return TransactionalEnvironment.Create(this.propertyInvoker.GetValue,
                                                   this.propertyInvoker.SetValueIfDifferent,
                                                   this.EntityStore.Get);
        }
    }
}
