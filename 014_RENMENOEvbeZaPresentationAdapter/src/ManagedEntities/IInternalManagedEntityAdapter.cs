namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System.Collections.Generic;

	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using RENMENO.EvbeZa.Domain.Validation;

	/// <summary>
	/// Internal interface for the disconnection and initialization process.
	/// </summary>
	internal interface IInternalManagedEntityAdapter : IManagedEntityPresentationAdapter
	{
		/// <summary>
		/// Disconnects this instance.
		/// </summary>
		void Disconnect();

		/// <summary>
		/// Gets the id of the underlying managed entity.
		/// </summary>
		/// <value>The id.</value>
		long ManagedEntityId { get; }

		/// <summary>
		/// Gets or sets the GUI dispatcher.
		/// </summary>
		/// <value>The GUI dispatcher.</value>
		IGuiDispatcher GuiDispatcher { get; set; }

		/// <summary>
		/// Pushes the values from the logic layer to the adapter.
		/// </summary>
		/// <param name="values">The values pushed by the logic layer.</param>
		void PushValues(IEnumerable<ChangeParameters> values);

		/// <summary>
		/// Gets a value indicating whether the adapter has been disconnected.
		/// </summary>
		/// <value><c>true</c> if this instance is disconnected; otherwise, <c>false</c>.</value>
		bool IsDisconnected { get; }

		/// <summary>
		/// Gets or sets a value indicating whether disconnections should be cascaded to the children.
		/// </summary>
		/// <value><c>true</c> if disconnections should be cascaded; otherwise, <c>false</c>.</value>
		bool CascadeDispose { get; set; }

		/// <summary>
		/// Gets or sets the validator.
		/// </summary>
		/// <value>The validator.</value>
		IValidator Validator { get; set; }

		/// <summary>
		/// Gets or sets the adapter id.
		/// </summary>
		/// <value>The adapter id.</value>
		long AdapterId { get; set; }

		/// <summary>
		/// Gets or sets the keep alive token.
		/// </summary>
		/// <value>The keep alive token.</value>
		KeepAliveToken KeepAliveToken { get; set; }
	}
}
