using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
	/// <summary>
	/// Growing-only managed entity store implementation
	/// </summary>
	public class GrowOnlyEntityStore : IEntityStore
	{
		/// <summary>
		/// Event fired when entities are added or removed from this instance
		/// </summary>
		public event EventHandler<ManagedEntityLifecycleEventArgs> EntityLifecycleEvent;
		
		/// <summary>
		/// Index of the currently managed entities
		/// </summary>
		private Dictionary<long, Tuple<IManagedEntity, KeepAliveToken>> ManagedEntities { get; set; }
		
		#region Debug/Testing
		/// <summary>
		/// These counters are only incremented and are not exposed by any member of this class.
		/// </summary>
		private int storedEntitiesCount = 0;
		private int removedReferencesCount = 0;
		#endregion
		
		/// <summary>
		/// Default ctor; Initializes a new instance of this class
		/// </summary>
		public GrowOnlyEntityStore()
		{
			ManagedEntities = new Dictionary<long, Tuple<IManagedEntity, KeepAliveToken>>();
		}
		
		#region IEntityStore
		/// <summary>
		/// Adds a new instance to this store
		/// </summary>
		/// <param name="entity">Instance to be added to this store</param>
		public void Add(IManagedEntity entity)
		{
			// Adding an ID that is already present does nothing, so the first instance stays in
			// the store and no event fires. The ID must have a value; Value on an empty ID throws.
			if (!ManagedEntities.ContainsKey(entity.ManagedId.Value))
			{
				// The store holds a keep-alive token next to each entity, and the token lasts as
				// long as the entry does.
				ManagedEntities.Add(entity.ManagedId.Value, Tuple.Create(entity, new KeepAliveToken(entity)));
				// The handler is copied into a local first, so a subscriber leaving between the
				// null check and the call cannot cause a null invocation.
				var ehandler = EntityLifecycleEvent;
				if (ehandler != null)
					ehandler(this, ManagedEntityLifecycleEventArgs.CreateAdded(entity.ManagedId.Value));
				// The counter grows only on an actual insert, not when the call is ignored as a
				// duplicate.
				storedEntitiesCount++;
			}
		}
		
		/// <summary>
		/// Gets an entity by its unique ID
		/// </summary>
		/// <param name="managedId">Unique ID of the requested entity</param>
		/// <returns>The entity having unique ID <code>managedId</code> if contained in this store</returns>
		public IManagedEntity Get(long managedId)
		{
			if (ManagedEntities.ContainsKey(managedId))
			{
				return ManagedEntities[managedId].Item1;
			}
			else
			{
				throw new InvalidOperationException(String.Format("No entity with Id {0} managed", managedId));
			}
		}
		
		/// <summary>
		/// Gets an entity by its unique ID
		/// </summary>
		/// <typeparam name="T">Type of the entity to be returned</typeparam>
		/// <param name="managedId">Unique ID of the requested entity</param>
		/// <returns>The entity having unique ID <code>managedId</code> if contained in this store</returns>
		public T Get<T>(long managedId) where T : IManagedEntity
		{
			if (ManagedEntities.ContainsKey(managedId))
			{
				IManagedEntity e = ManagedEntities[managedId].Item1;
				// The entity must be assignable to T, so a subclass of T or an implemented
				// interface type is accepted.
				if (e is T)
				{
					return (T)e;
				}
				else
				{
					throw new InvalidOperationException("Entity is of different type: " + e.GetType().FullName);
				}
			}
			else
			{
				throw new InvalidOperationException(String.Format("No entity with Id {0} managed", managedId));
			}
		}
		
		/// <summary>
		/// Gets the <link cref="KeepAliveToken">KeepAliveToken</link> for a given
		/// entity ID.
		/// </summary>
		/// <param name="managedId">Unique ID of the requested entity</param>
		/// <returns>The <link cref="KeepAliveToken">KeepAliveToken</link> for the entity having
		/// unique ID <code>managedId</code> if contained in this store</returns>
		public KeepAliveToken GetForKeepAliveTokenFor(long managedId)
		{
			if (ManagedEntities.ContainsKey(managedId))
			{
				return ManagedEntities[managedId].Item2;
			}
			else
			{
				throw new InvalidOperationException(String.Format("No entity with Id {0} managed", managedId));
			}
		}
		
		/// <summary>
		/// Gets the <link cref="KeepAliveToken">KeepAliveToken</link> for a managed
		/// entity instance
		/// </summary>
		/// <param name="managedEntity">Entity requiring management</param>
		/// <returns>The <link cref="KeepAliveToken">KeepAliveToken</link></returns>
		public KeepAliveToken GetForKeepAliveTokenFor(IManagedEntity managedEntity)
		{
			// This overload does not look in the store. It always creates a new token, even for an
			// entity that already has a stored one.
			return new KeepAliveToken(managedEntity);
		}
		
		/// <summary>
		/// Checks whether an entity having unique ID <code>managedId</code> is contained in
		/// this store
		/// </summary>
		/// <param name="managedId">Unique ID of the entity whose existence is to be checked</param>
		/// <returns><code>true</code> if an entity having unique ID <code>managedId</code> is
		/// kept managed in this store, <code>false</code> otherwise.</returns>
		public bool Contains(long managedId)
		{
			return ManagedEntities.ContainsKey(managedId);
		}
		
		/// <summary>
		/// Attaches an entity to this store
		/// </summary>
		/// <param name="entity">Entity to be attached to this store</param>
		/// <exception cref="NotSupportedException">Always</exception>
		public void Attach(IManagedEntity entity)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Removes the entity with unique ID <code>managedId</code> from this store.
		/// If no entity having unique ID <code>managedId</code> is contained in this
		/// store, no operation takes place.
		/// </summary>
		/// <param name="managedId">Unique ID of the entity to be removed</param>
		public void Remove(long managedId)
		{
			// The removed event fires only when an entry actually existed, so removing an unknown
			// ID is silent.
			if (ManagedEntities.Remove(managedId))
			{
				var ehandler = EntityLifecycleEvent;
				if (ehandler != null)
					ehandler(this, ManagedEntityLifecycleEventArgs.CreateRemoved(managedId));
			}
			// This is incremented on every call, including calls for IDs that were not present.
			removedReferencesCount++;
		}
		
		/// <summary>
		/// Indexer for direct read-access to the managed entities. If no entity
		/// is kept managed for <code>managedId</code> a <link cref="System.Collections.Generic.KeyNotFoundException">System.Collections.Generic.KeyNotFoundException</link>
		/// is thrown.
		/// </summary>
		/// <param name="managedId">Unique ID of the requested entity</param>
		/// <returns>The requested entity</returns>
		public IManagedEntity this [long managedId]
		{
			get { return ManagedEntities[managedId].Item1; }
		}
		#endregion
	}
}
