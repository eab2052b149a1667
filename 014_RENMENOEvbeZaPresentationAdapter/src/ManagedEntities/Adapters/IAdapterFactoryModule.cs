namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
	using System;

	/// <summary>
	/// Interface for the creation of adapters.
	/// </summary>
	internal interface IAdapterFactoryModule
	{
		/// <summary>
		/// Creates an adapter for the given id and type.
		/// </summary>
		/// <param name="managedId">The id.</param>
		/// <param name="type">The type.</param>
		/// <param name="factory">The factory.</param>
		/// <returns>An adapter which matches the given parameters.</returns>
		IInternalManagedEntityAdapter CreateAdapterFor(long managedId, Type type, IPresentationAdapterSource factory);
	}
}
