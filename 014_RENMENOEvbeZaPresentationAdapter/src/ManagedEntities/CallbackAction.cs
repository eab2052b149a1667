namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	/// <summary>
	/// Enum which specifies the action for an adapter that should be executed after setting a property.
	/// </summary>
	public enum CallbackAction
	{
		/// <summary>
		/// No additional action
		/// </summary>
		Release,

		/// <summary>
		/// Calls the synchronize method for the adapter.
		/// </summary>
		Synchronize,

		/// <summary>
		/// Call the update method for the adapter.
		/// </summary>
		Update
	}
}
