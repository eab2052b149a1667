/*
 * A collection adapter over subinstallation adapters, bound to a managed entity id and the member
 * name "Subinstallations"; the release callback and adapter source pass straight to the base, and
 * the last argument is null.
 */
using System;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    public class SubinstallationsPresentationAdapter
        : ManagedPresentationAdapterCollection<SubinstallationPresentationAdapter>
    {
        #region Constructor

        public SubinstallationsPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource getAdapter)
            : base(managedId, "Subinstallations", releaseCallback, getAdapter, null)
        {
        }

        #endregion
    }
}
