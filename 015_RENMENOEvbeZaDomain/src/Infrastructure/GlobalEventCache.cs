using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.Domain.Infrastructure
{
    /// <summary>
    /// Dekorator auf die Klasse @see RENMENO.EvbeZa.Domain.Infrastructure.GlobalEventDispatcher
    /// Mit der Möglichkeit der Unterdrückung des Aufrufs der  FireEvent Methode bei gleichzeitigem Caching der Eventbody
    /// </summary>
    public class GlobalEventCache : IGlobalEventDispatcher
    {
        /// <summary>
        /// Der Cache der Messages
        /// </summary>
        private Dictionary<GlobalDomainEvents, List<object>> cache;

        /// <summary>
        /// Der wrapped Eventdispatcher
        /// </summary>
        public IGlobalEventDispatcher Dispatcher {get; private set;}
        public bool IsDispatchingPaused { get; private set; }

        /// <summary>
        /// Default Konstruktor
        /// </summary>
        /// <param name="toDecorate">Der umschlossene Event Dispatcher</param>
        public GlobalEventCache(IGlobalEventDispatcher toDecorate)
        {
            this.cache = new Dictionary<GlobalDomainEvents, List<object>>();
            this.Dispatcher = toDecorate;
        }

        /// <summary>
        /// Aktiviert das unterdrücken der FireEvent Methode
        /// </summary>
        public void PauseDispatching()
        {
            this.IsDispatchingPaused = true;
        }

        /// <summary>
        /// Deaktiviert das unterdrücken der FireEvent Methode und sendet alle FireEvents, die unterdrückt wurden
        /// </summary>
        public void ResumeDispatching()
        {
            this.IsDispatchingPaused = false;
            // The cache is not modified while it is enumerated because IsDispatchingPaused is
            // reset first, so FireEvent forwards straight to the dispatcher. A handler that pauses
            // again and fires events would change the cache and break the loop.
            foreach (var eventType in this.cache.Keys)
            {
                // The whole List<object> of buffered values is dispatched as one event value, not
                // one event per buffered value, and only the event types seen during the pause are
                // fired again.
                this.FireEvent(eventType, this.cache[eventType]);
            }
            this.cache.Clear();
        }

        /// <summary>
        /// Ruft die FireEvent Methode auf
        /// </summary>
        /// <param name="eventType">Der Eventtyp</param>
        /// <param name="eventValue">Die Eventdaten</param>
        public void FireEvent(GlobalDomainEvents eventType, object eventValue)
        {
            if (this.IsDispatchingPaused)
            {
                // Values for each event type are kept in firing order; duplicates are kept as
                // well.
                if(!cache.ContainsKey(eventType))
                    this.cache.Add(eventType,new List<object>());
                this.cache[eventType].Add(eventValue);
            }
            else
            {
                this.Dispatcher.FireEvent(eventType, eventValue);
            }
        }

        /// <summary>
        /// Ruft RegisterHandler im Dispatcher-Target auf.
        /// </summary>
        /// <param name="eventType">Der Eventtyp</param>
        /// <param name="handler">Der auf die Eventdaten wartet</param>
        public void RegisterHandler(GlobalDomainEvents eventType,Action<GlobalDomainEvents, object> handler)
        {
            // Handlers go straight to the wrapped dispatcher; pausing has no effect on registering
            // them.
            this.Dispatcher.RegisterHandler(eventType, handler);
        }

        /// <summary>
        /// Ruft die UnregisterHandler Methode im Dispatcher-Target auf.
        /// </summary>
        /// <param name="eventType">Der Eventtyp</param>
        /// <param name="handler">Der auf die Eventdaten wartet</param>
        public void UnregisterHandler(GlobalDomainEvents eventType, Action<GlobalDomainEvents, object> handler)
        {
            this.Dispatcher.UnregisterHandler(eventType, handler);
        }
    }
}
