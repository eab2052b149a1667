namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Interface for the adapter repository.
	/// </summary>
	public interface IPresentationAdapterRepository : IPresentationAdapterSource
	{
		/// <summary>
		///  Create a list of adapters from given IDs. 
		/// </summary>
		/// <typeparam name="TPObject"></typeparam>
		/// <param name="managedIds">List of IDs</param>
		/// <returns>List of adapters</returns>
		IList<TPObject> CreateList<TPObject>(long[] managedIds) where TPObject : IManagedEntityPresentationAdapter;

		/// <summary>
		/// Visits all adapters.
		/// </summary>
		/// <param name="visitor">The visitor.</param>
		void VisitAll(Action<IManagedEntityPresentationAdapter> visitor);

		/// <summary>
		/// Sets an action that is called after creation of an adapter.
		/// </summary>
		/// <value>The additional create action.</value>
		Action<IManagedEntityPresentationAdapter> AdditionalCreateAction { set; }

	}
}
