namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	using System;

	using RENMENO.EvbeZa.Domain.ManagedEntities.Reflection;

	/// <summary>
	/// Interface for the factory of property adapters.
	/// </summary>
	public interface IPropertyAdapterFactory
	{
		/// <summary>
		/// Gets the IPropertyAdapter for source and entity type.
		/// </summary>
		/// <typeparam name="TSource">The type of the source.</typeparam>
		/// <typeparam name="TEntity">The type of the entity.</typeparam>
		IPropertyAdapter Get<TSource, TEntity>();

		/// <summary>
		/// Gets the IPropertyAdapter for source and entity type.
		/// </summary>
		/// <param name="sourceType">Type of the source.</param>
		/// <param name="entityType">Type of the entity.</param>
		IPropertyAdapter Get(Type sourceType, Type entityType);
	}
}
