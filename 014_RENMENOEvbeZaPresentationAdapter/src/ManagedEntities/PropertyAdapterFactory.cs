using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities.Reflection;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
    /// <summary>
    /// Provides <see cref="IPropertyAdapter" />.
    /// </summary>
    public class PropertyAdapterFactory : IPropertyAdapterFactory
    {
        /// <summary>
        /// Gets or sets a value indicating whether [automatic conf enabled].
        /// </summary>
        /// <value>
        /// <c>true</c> if [automatic conf enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool AutoConfEnabled { get; set; }

        /// <summary>
        /// Holds at most one adapter per source and entity type pair; access is guarded by
        /// syncRoot.
        /// </summary>
        private List<IPropertyAdapter> adapterRepository = new List<IPropertyAdapter>();

        /// <summary>
        /// The sync root
        /// </summary>
        public object syncRoot = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyAdapterFactory"/> class.
        /// </summary>
        public PropertyAdapterFactory()
        {
            // Auto configuration is on by default, so Get creates adapters for any pair unless a
            // caller turns it off.
            AutoConfEnabled = true;
        }

        /// <summary>
        /// Gets this instance.
        /// </summary>
        /// <typeparam name="TSource">The type of the source.</typeparam>
        /// <typeparam name="TEntity">The type of the entity.</typeparam>
        /// <returns></returns>
        public IPropertyAdapter Get<TSource, TEntity>()
        {
            return Get(typeof(TSource), typeof(TEntity));
        }

        /// <summary>
        /// Gets the specified source type.
        /// </summary>
        /// <param name="sourceType">Type of the source.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">PropertyAdapter coud not be found and AutoConfEnabled was false.</exception>
        public IPropertyAdapter Get(Type sourceType, Type entityType)
        {
            // Lookup and insert happen under one lock, so two threads asking for the same pair get
            // the same instance instead of adding a duplicate.
            lock (syncRoot)
            {
                // Matches on exact types only; an adapter for a base or derived type is not
                // reused.
                var res = adapterRepository.FirstOrDefault(x => x.SourceType.Equals(sourceType) && x.EntityType.Equals(entityType));

                // if found in repo return it
                if (res != null)
                {
                    return res;
                }

                // if not found but auto conf enabled, create new ad new the mapping instance to repo.
                else if (AutoConfEnabled)
                {
                    // The generic adapter is closed over the runtime types, so Get(Type, Type)
                    // works without compile-time type arguments. CreateInstance needs a public
                    // parameterless constructor and fails if the types break the adapter's generic
                    // constraints.
                    var combinedType = typeof(AutoConfPropertyAdapter<,>).MakeGenericType(sourceType, entityType);
                    var instance = (IPropertyAdapter)Activator.CreateInstance(combinedType);
                    // Cached before returning, so later calls for this pair return this same
                    // instance even if AutoConfEnabled is switched off afterwards.
                    adapterRepository.Add(instance);
                    return instance;
                }
                else
                { 
                    // Thrown only when auto configuration is off and no adapter for the pair has
                    // been created before.
                    throw new InvalidOperationException("PropertyAdapter coud not be found and AutoConfEnabled was false.");
                }
            }
        }
    }
}
