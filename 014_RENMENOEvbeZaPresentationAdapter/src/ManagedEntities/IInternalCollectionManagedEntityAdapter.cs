namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System.Collections.Generic;

	/// <summary>
	/// Interface for an internal collection management adapters.
	/// </summary>
	internal interface IInternalCollectionManagedEntityAdapter : IInternalManagedEntityAdapter
	{
		/// <summary>
		/// Sets the initial children.
		/// </summary>
		/// <param name="children">The children.</param>
		void SetInitialChildren(IEnumerable<long> children);

		/// <summary>
		/// Gets or sets the property name on the parent, where the adapter should be assigned to.
		/// </summary>
		/// <value>The property name on parent.</value>
		string PropertyOnParent { get; set; }
	}
}
