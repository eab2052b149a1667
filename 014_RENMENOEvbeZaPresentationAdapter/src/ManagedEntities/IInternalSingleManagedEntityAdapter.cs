namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System.Collections.Generic;
	using RENMENO.EvbeZa.Domain.ManagedEntities.Reflection;
	using RENMENO.EvbeZa.Domain.Validation;
	using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

	/// <summary>
	/// Interface for internal GUI management of presentation adapters.
	/// </summary>
	internal interface IInternalSingleManagedEntityAdapter : IInternalManagedEntityAdapter
	{
		/// <summary>
		/// Gets or sets the property adapter.
		/// </summary>
		/// <value>The property adapter.</value>
		IPropertyAdapter PropertyAdapter { get; set; }

		/// <summary>
		/// Broadcasts the subgenerator connection changed.
		/// </summary>
		/// <param name="subGen">The sub gen.</param>
		/// <param name="wasConnected">if set to <c>true</c> [was connected].</param>
		void BroadcastSubgeneratorConnectionChanged(SubgeneratorPresentationAdapter subGen, bool wasConnected);

		/// <summary>
		/// Called when [subgenerator connection changed].
		/// </summary>
		/// <param name="subGen">The sub gen.</param>
		/// <param name="wasConnected">if set to <c>true</c> [was connected].</param>
		void OnSubgeneratorConnectionChanged(SubgeneratorPresentationAdapter subGen, bool wasConnected);

		/// <summary>
		/// Called when the root is initialzed.
		/// </summary>
		void OnRootInitialized();

		/// <summary>
		/// Notifies the sender adapter that uncommitted changes were made.
		/// </summary>
		void NotifyUncommittedPropertyChanged(IInternalSingleManagedEntityAdapter adapter, string propertyName);

		/// <summary>
		/// Notifies all adapters that an entity was autocommitted.
		/// </summary>
		void NotifyAutoCommitted(IManagedEntityPresentationAdapter adapter, ValidationMessages messages);


		/// <summary>
		/// Notifies all adapters that an entity was updated.
		/// </summary>
		void NotifyAdapterUpdated(IManagedEntityPresentationAdapter adapter);

		/// <summary>
		/// Finds all instances of a type from the Hierarchy
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns>IList of matching adapters</returns>
		IList<T> FindAllFromRoot<T>();
	}
}
