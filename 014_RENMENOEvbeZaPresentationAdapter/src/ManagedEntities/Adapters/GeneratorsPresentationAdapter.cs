using System;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    /// <summary>
    /// Presentation adapter for the list of generators held by a parent entity (ManagedPresentationAdapterCollection[GeneratorPresentationAdapter])
    /// </summary>
    public class GeneratorsPresentationAdapter : ManagedPresentationAdapterCollection<GeneratorPresentationAdapter>
    {
        /// <summary>
        /// Creates an instance of <see cref="GeneratorsPresentationAdapter"/>
        /// </summary>
        /// <param name="managedId">Managed id of the entity holding the generators</param>
        /// <param name="releaseCallback">Callback for release and synchronization</param>
        /// <param name="factory">Source for creating child adapters</param>
        public GeneratorsPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
            : base(managedId, "Generators", releaseCallback, factory, null)
        {
        }
    }
}
