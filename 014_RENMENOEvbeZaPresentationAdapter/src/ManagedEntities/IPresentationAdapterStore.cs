namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Interface for the storage of adapters.
	/// </summary>
	internal interface IPresentationAdapterStore
	{
		/// <summary>
		/// Gets the count.
		/// </summary>
		/// <value>The count.</value>
		int Count { get; }

		/// <summary>
		/// Adds an adapter to the store.
		/// </summary>
		/// <param name="managedEntityId">The managed entity id.</param>
		/// <param name="adapter">The adapter.</param>
		void Add(long managedEntityId, IInternalManagedEntityAdapter adapter);

		/// <summary>
		/// Removes the specified adapter.
		/// </summary>
		/// <param name="adapter">The adapter.</param>
		void Remove(IInternalManagedEntityAdapter adapter);
		
		/// <summary>
		/// Gets the adapter by managed id and type.
		/// <para>If the type parameter is null, adapter is returned regardless of type</para>
		/// </summary>
		/// <param name="managedEntityId">The managed entity id.</param>
		/// <param name="type">The type.</param>
		IManagedEntityPresentationAdapter GetAdapter(long managedEntityId, Type type);

		/// <summary>
		/// Gets all adapter for a specific managed id.
		/// </summary>
		/// <param name="managedId">The managed id.</param>
		IList<IInternalManagedEntityAdapter> GetPresentersForId(long managedId);

		/// <summary>
		/// Removes all adapters for the specific id from the store.
		/// </summary>
		/// <param name="managedId">The identifier.</param>
		void Remove(long managedId);
		
		/// <summary>
		/// Visits all adapters in the store.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		void VisitAll(Action<IManagedEntityPresentationAdapter> visitor);

		/// <summary>
		/// Clears this instance.
		/// </summary>
		void Clear();
	}
}
