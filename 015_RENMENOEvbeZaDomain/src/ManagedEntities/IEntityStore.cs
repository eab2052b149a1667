/*
 * Declares a store of managed entities keyed by managed id. It offers add, attach and remove,
 * typed or indexed lookup, keep-alive tokens and a lifecycle event.
 */
using System;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public interface IEntityStore
    {
        event EventHandler<ManagedEntityLifecycleEventArgs> EntityLifecycleEvent;

        void Add(IManagedEntity entity);

        T Get<T>(long managedId) where T : IManagedEntity;

        IManagedEntity Get(long managedId);

        KeepAliveToken GetForKeepAliveTokenFor(long managedId);

        KeepAliveToken GetForKeepAliveTokenFor(IManagedEntity entity);

        void Attach(IManagedEntity entity);

        void Remove(long managedId);

        IManagedEntity this[long managedId] { get; }
    }
}
