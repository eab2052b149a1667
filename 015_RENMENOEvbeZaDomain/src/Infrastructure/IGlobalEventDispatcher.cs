/*
 * Declares a dispatcher for application-wide domain events. Handlers register and unregister per
 * event type and receive that type together with an untyped event value.
 */
using System;

namespace RENMENO.EvbeZa.Domain.Infrastructure
{
    public enum GlobalDomainEvents
    {
        SubprojectChanged,
        NewProject,
        ProjectChangedToDirtyState,
        PowerGridDoesNotMatchInverterTypes,
        EvaluationMessagesInitialized,
        EvaluationMessagesChanged
    }

    public interface IGlobalEventDispatcher
    {
        void FireEvent(GlobalDomainEvents eventType, object eventValue);

        void RegisterHandler(GlobalDomainEvents eventType, Action<GlobalDomainEvents, object> handler);

        void UnregisterHandler(GlobalDomainEvents eventType, Action<GlobalDomainEvents, object> handler);
    }
}
