/*
 * Turns chosen global domain events into information messages. Static tables map each event type
 * to a message text id. Events in showAlways are shown every time they occur; events in showOnce
 * are shown only the first time for each EventMapper instance. Handlers are registered with the
 * global dispatcher in the constructor and removed again by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.PresentationAdapter
{
    public class EventMapper : IDisposable
    {
        private static Dictionary<GlobalDomainEvents, string> showAlways = new Dictionary<GlobalDomainEvents, string>()
        {
            { GlobalDomainEvents.PowerGridDoesNotMatchInverterTypes, "FehlerTxt41" },
        };

        /// <summary>
        /// Empty at present, so no show-once handlers get registered.
        /// </summary>
        private static Dictionary<GlobalDomainEvents, string> showOnce = new Dictionary<GlobalDomainEvents, string>()
        {
        };
        
        private IGlobalEventDispatcher globalDispatcher;
        private IMessageDispatcher messageDispatcher;
        private ITranslationManager translator;
        /// <summary>
        /// Kept per instance, so a new EventMapper shows each show-once event again.
        /// </summary>
        private List<GlobalDomainEvents> shownEvents = new List<GlobalDomainEvents>();

        public EventMapper(IGlobalEventDispatcher globalDispatcher, IMessageDispatcher messageDispatcher)
        {
            this.globalDispatcher = globalDispatcher;
            this.messageDispatcher = messageDispatcher;
            RegisterGlobalEvents();
            translator = TranslationManager.Instance;
        }

        private void RegisterGlobalEvents()
        {
            showAlways.Keys.Iter(x => globalDispatcher.RegisterHandler(x, ShowGlobalEvent));
            showOnce.Keys.Iter(x => globalDispatcher.RegisterHandler(x, ShowGlobalEventOnce));
        }

        private void UnregisterGlobalEvents()
        {
            showAlways.Keys.Iter(x => globalDispatcher.UnregisterHandler(x, ShowGlobalEvent));
            showOnce.Keys.Iter(x => globalDispatcher.UnregisterHandler(x, ShowGlobalEventOnce));
        }

        private void ShowGlobalEvent(GlobalDomainEvents eventType, object args)
        {
            // Handlers are registered only for showAlways keys; an event type outside them would
            // throw KeyNotFoundException here.
            messageDispatcher.TriggerInformationMessage(showAlways[eventType], true);
        }

        private void ShowGlobalEventOnce(GlobalDomainEvents eventType, object args)
        {
            if (!shownEvents.Contains(eventType))
            {
                messageDispatcher.TriggerInformationMessage(showOnce[eventType], true);
                // Recorded after the message is triggered, so if triggering throws, the event can
                // still be shown later.
                shownEvents.Add(eventType);
            }
        }

        /// <summary>
        /// Removes the same event and handler pairs that RegisterGlobalEvents added.
        /// </summary>
        public void Dispose()
        {
            UnregisterGlobalEvents();
        }
    }


}
