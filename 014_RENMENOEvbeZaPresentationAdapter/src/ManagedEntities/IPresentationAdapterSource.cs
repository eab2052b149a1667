namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System;

	/// <summary>
	/// Interface for the presentation adapter repository.
	/// </summary>
	public interface IPresentationAdapterSource
	{
		/// <summary>
		/// Gets the adapter without autocommit enabled.
		/// </summary>
		/// <typeparam name="TPObject">The type of the adapter.</typeparam>
		/// <param name="managedId">The managed id.</param>
		TPObject GetAdapterNoAutoCommit<TPObject>(long managedId) where TPObject : IManagedEntityPresentationAdapter;

		/// <summary>
		/// Gets the adapter with the given ID and sets the parent.
		/// </summary>
		/// <typeparam name="TPObject">The type of the adapter.</typeparam>
		/// <param name="managedId">The managed id.</param>
		/// <param name="parent">The parent of the adapter.</param>
		/// <returns>An adapter with the given ID.</returns>
		TPObject GetAdapterWithParent<TPObject>(long managedId, IManagedEntityPresentationAdapter parent) where TPObject : IManagedEntityPresentationAdapter;

		/// <summary>
		/// Gets the adapter by given type and ID.
		/// </summary>
		/// <param name="type">The type of the adapter.</param>
		/// <param name="managedId">The managed id.</param>
		IManagedEntityPresentationAdapter GetAdapterByType(Type type, long managedId);

		/// <summary>
		/// Creates a managed presentation adapter collection (List of adapters) from an entity with 
		/// the given ID. 
		/// The entity must contain a list of children.
		/// </summary>
		/// <param name="managedEntityId">Represents the entity the ManagedEntityPresentationAdapter  
		/// is created from.</param>
		/// <param name="propOnparent">The property on parent.</param>
		/// <param name="parent">The parent ManagedEntityPresentationAdapter of the newly created one.</param>
		/// <returns>
		/// A new instance of a ManagedPresentationAdapterCollection containing all 
		/// adapter-children of the underlying entity.
		/// </returns>
		ManagedPresentationAdapterCollection<TPObject> CreateManagedCollection<TPObject>(long managedEntityId, string propOnparent, IManagedEntityPresentationAdapter parent) where TPObject : IManagedEntityPresentationAdapter;

		/// <summary>
		/// Gets the adapter with the given ID and with different setting for autocommit.
		/// </summary>
		/// <typeparam name="TPObject">The type of the adapter.</typeparam>
		/// <param name="managedId">The managed id.</param>
		/// <param name="enableAutoCommit">if set to <c>true</c> [enable auto commit].</param>
		/// <returns>An adapter with the given ID.</returns>
		TPObject GetAdapter<TPObject>(long managedId, bool enableAutoCommit = true) where TPObject : IManagedEntityPresentationAdapter;

		/// <summary>
		/// Gets the adapter with the given ID and setting for autocommit. 
		/// Additionally, sets the parent.
		/// </summary>
		/// <typeparam name="TPObject">The type of the adapter.</typeparam>
		/// <param name="managedId">The managed id.</param>
		/// <param name="parent">The parent.</param>
		/// <param name="enableAutoCommit">if set to <c>true</c> [enable auto commit].</param>
		/// <returns></returns>
		TPObject GetAdapterWithParent<TPObject>(long managedId, IManagedEntityPresentationAdapter parent, bool enableAutoCommit) where TPObject : IManagedEntityPresentationAdapter;

		/// <summary>
		/// Gets the adapter with given type, ID and setting for autocommit.
		/// </summary>
		/// <param name="type">The type of the adapter.</param>
		/// <param name="managedId">The managed id.</param>
		/// <param name="enableAutoCommit">if set to <c>true</c> [enable auto commit].</param>
		IManagedEntityPresentationAdapter GetAdapterByType(Type type, long managedId, bool enableAutoCommit);
	}
}
