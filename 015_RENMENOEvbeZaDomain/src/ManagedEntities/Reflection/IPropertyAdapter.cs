using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    /// <summary>
    /// Provides name mapping capabilities for the properties of types in the managed entities mechanism.
    /// </summary>
    public interface IPropertyAdapter
    {
        /// <summary>
        /// Maps an entity property name back to the source property name.
        /// </summary>
        string ResolveFromEntity(string targetProperty);
        /// <summary>
        /// Maps a source property name to the entity property name.
        /// </summary>
        string ResolveToEntity(string sourceProperty);

        Type SourceType { get; }

        Type EntityType { get; }

        IEnumerable<string> SourceProperties { get; }

        IEnumerable<string> EntityProperties { get; }

        bool ContainsSourceProperty(string propertyName);

        bool ContainsEntityProperty(string propertyName);

        /// <summary>
        /// Number of mapped property pairs.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Use this to check for a mapping before calling ResolveFromEntity.
        /// </summary>
        bool CanResolveFromEntity(string property);
    }

    /// <summary>
    /// Provides name mapping capabilities for the properties of types in the managed entities mechanism.
    /// </summary>
    public interface IPropertyAdapter<TSource, TEntity> : IPropertyAdapter
    {
        /// <summary>
        /// Resolve the name from the entity to the source.
        /// </summary>
        string ResolveFromEntity<TValue>(Expression<Func<TEntity, TValue>> propertySelector);

        /// <summary>
        /// Resolve the name from the source to the entity.
        /// </summary>
        string ResolveToEntity<TValue>(Expression<Func<TSource, TValue>> propertySelector);
    }
}
