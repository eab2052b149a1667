/*
 * Collection adapter for subproject adapters. It passes the name "Subprojects" and a null last
 * argument to the base, along with the id, release callback and factory.
 */
using System;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    public class SubprojectsPresentationAdapter : ManagedPresentationAdapterCollection<SubprojectPresentationAdapter>
    {

        public SubprojectsPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, "Subprojects", releaseCallback, factory, null)
        {

        }
    }

}
