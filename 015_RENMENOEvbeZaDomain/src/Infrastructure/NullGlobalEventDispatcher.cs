/*
 * An IGlobalEventDispatcher whose methods do nothing, so a fired event reaches no handler and
 * registrations are dropped. The private constructor leaves the static Instance as the only
 * instance.
 */
using System;

namespace RENMENO.EvbeZa.Domain.Infrastructure
{
    public class NullGlobalEventDispatcher : IGlobalEventDispatcher
    {
      public static readonly IGlobalEventDispatcher Instance = new NullGlobalEventDispatcher();
      private NullGlobalEventDispatcher() { }

      public void FireEvent(GlobalDomainEvents eventType, object eventValue)
      {

      }

      public void RegisterHandler(GlobalDomainEvents eventType, Action<GlobalDomainEvents, object> handler)
      {

      }

      public void UnregisterHandler(GlobalDomainEvents eventType, Action<GlobalDomainEvents, object> handler)
      {

      }
    }
}
