namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System;

	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using RENMENO.EvbeZa.Domain.Settings;
	using RENMENO.EvbeZa.Domain.Validation;
	using RENMENO.EvbeZa.Internationalization;

	/// <summary>
	/// Interface, which extends the IManagedEntityPresentationAdapter to allow batch operations.
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public interface IManagedEntityPresentationAdapter<T> : IManagedEntityPresentationAdapter where T : IManagedEntityPresentationAdapter<T>
	{
		/// <summary>
		/// Executes a batch of actions.
		/// </summary>
		/// <param name="batchAction">The batch action.</param>
		void ExecuteBatch(Action<T> batchAction);
	}
}
