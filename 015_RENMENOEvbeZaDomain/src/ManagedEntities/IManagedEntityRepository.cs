/*
 * Declares the repository of managed entities. It covers lookup, add and remove by id, keep-alive
 * tokens, and reading property values or child ids. It also raises change and lifecycle events and
 * runs actions against an ITransactionalEnvironment, synchronously, synchronously with a post
 * action, or asynchronously.
 */
using System;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public interface IManagedEntityRepository
    {
        System.Action PostAction { get; set; }

        event EventHandler<ManagedEntityChangedEventArgs> EntityChanged;

        event EventHandler<ManagedEntityLifecycleEventArgs> EntityLifecycleEvent;

        IList<Tuple<string,object>> GetValuesFor(long managedId, IEnumerable<string> properties);

        void Add(IManagedEntity entity);

        void Remove(long managedId);

        KeepAliveToken GetForKeepAliveTokenFor(long managedId);

        KeepAliveToken GetForKeepAliveTokenFor(IManagedEntity managedEntity);
        
        T Get<T>(long managedId) where T : IManagedEntity;

        IManagedEntity Get(long managedId);

        /// <summary>
        /// Returns the ids of the children held under the named property of the parent.
        /// </summary>
        long[] GetChildrenFor(long parentId, string onProperty);

        void ExecuteSync(Action<ITransactionalEnvironment> syncAction);

        void ExecuteSyncWithPostAction(Action<ITransactionalEnvironment> syncAction);

        void ExecuteAsync(Action<ITransactionalEnvironment> asyncAction);

    }
}
