/*
 * Keeps, per event type, a set of handler delegates and calls the handlers for that type when an
 * event is fired. Firing, registering and unregistering all lock the same syncRoot object, so they
 * never overlap, and handlers run while that lock is held. Registering the same delegate twice
 * stores it once. An event type whose last handler is removed is dropped from the map.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.PresentationAdapter
{
    /// <summary>
    /// Meldet eine Eventart bei allen dazu registrierten Empfängern an
    /// </summary>
    public class GlobalEventDispatcher : IGlobalEventDispatcher
    {
        /// <summary>
        /// Maps each event type to its handlers. A key exists only while its set holds at least one
        /// handler.
        /// </summary>
        private Dictionary<GlobalDomainEvents, HashSet<Action<GlobalDomainEvents, object>>> registeredHandlersOnEventTypes = new Dictionary<GlobalDomainEvents, HashSet<Action<GlobalDomainEvents, Object>>>();

        private object syncRoot = new Object();

        public void FireEvent(GlobalDomainEvents eventType, object eventValue)
        {
            lock (syncRoot)
            {
                if (registeredHandlersOnEventTypes.ContainsKey(eventType))
                {
                    HashSet<Action<GlobalDomainEvents, object>> handlers = registeredHandlersOnEventTypes[eventType];

                    // Loops over a copy of the set. The lock is reentrant, so a handler on the
                    // same thread may register or unregister during the loop without breaking the
                    // enumeration.
                    foreach (Action<GlobalDomainEvents, object> handler in new List<Action<GlobalDomainEvents, object>>(handlers))
                    {
                        handler(eventType, eventValue);
                    }
                }
            }
        }

        public void RegisterHandler(GlobalDomainEvents eventType, Action<GlobalDomainEvents, object> handler)
        {
            lock (syncRoot)
            {
                if (!registeredHandlersOnEventTypes.ContainsKey(eventType))
                {
                    registeredHandlersOnEventTypes.Add(eventType, new HashSet<Action<GlobalDomainEvents, object>>());
                }

                HashSet<Action<GlobalDomainEvents, object>> hashSet = registeredHandlersOnEventTypes[eventType];
                hashSet.Add(handler);
            }
        }

        public void UnregisterHandler(GlobalDomainEvents eventType, Action<GlobalDomainEvents, object> handler)
        {
            lock (syncRoot)
            {
                if (registeredHandlersOnEventTypes.ContainsKey(eventType))
                {
                    HashSet<Action<GlobalDomainEvents, object>> hashSet = registeredHandlersOnEventTypes[eventType];
                    hashSet.Remove(handler);

                    // Removes the empty set so that the next RegisterHandler for this type starts
                    // with a fresh set.
                    if (hashSet.Count == 0)
                    {
                        registeredHandlersOnEventTypes.Remove(eventType);
                    }
                }
            }
        }
    }
}
