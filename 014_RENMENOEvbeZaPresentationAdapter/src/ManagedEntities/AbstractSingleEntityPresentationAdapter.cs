/*
 * Wraps one managed entity for the UI and keeps local edits and entity changes in step. Local
 * edits are recorded in cachedChanges and written back through EntityRepository, either at once
 * (AutoCommit) or when Commit is called. Changes pushed from the entity land in cachedUpdates and
 * are applied by Update on the GUI dispatcher. Child adapters hang off id properties or created
 * collections, and notifications bubble up the Parent chain to the root. PropertyAdapter,
 * PropertyInvoker, EntityRepository and GuiDispatcher must be assigned before edits or pushes
 * arrive, and Init should run once the object graph is built.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.Reflection;
using System.Linq.Expressions;
using System.Reflection;
using RENMENO.EvbeZa.Internationalization;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Validation;
using RENMENO.EvbeZa.Domain.Settings;
using System.Collections.ObjectModel;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Domain.ManagedEntities.Reflection;
using RENMENO.EvbeZa.Domain.Infrastructure;
using System.ComponentModel;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
	/// <summary>
	/// TNotify is the derived adapter type itself, so the expression helpers and ExecuteBatch can
	/// work with the derived class's own properties.
	/// </summary>
	public abstract class AbstractSingleEntityPresentationAdapter<TNotify> : AbstractChangeNotifying, IManagedEntityPresentationAdapter<TNotify>, IInternalSingleManagedEntityAdapter
		where TNotify : AbstractSingleEntityPresentationAdapter<TNotify>
	{
		/// <summary>
		/// Property names registered by AddNoPostActionRequiringProperty; when every pending change
		/// is in this set, DoCommit uses ExecuteSync instead of ExecuteSyncWithPostAction.
		/// </summary>
		private HashSet<string> noPostActionTriggeringProperties = new HashSet<string>();

		/// <summary>
		/// True only while ExecuteBatch runs its action; DoAutoCommit does nothing meanwhile, so a
		/// batch of edits produces a single commit afterwards.
		/// </summary>
		private bool suspendAutoCommit;

		/// <summary>
		/// Result of the last Validate or commit; Commit returns it unchanged when AutoCommit is on
		/// and nothing is pending.
		/// </summary>
		private ValidationMessages lastErrors = ValidationMessages.Empty;

		/// <summary>
		/// Values pushed from the entity, keyed by adapter property name; a later push for the same
		/// name overwrites the earlier one, so only the last value reaches Update.
		/// </summary>
		private Dictionary<string, object> cachedUpdates = new Dictionary<string, object>();
		/// <summary>
		/// Names of locally edited source properties not yet committed; being a set, repeated edits
		/// of one property count once.
		/// </summary>
		private HashSet<string> cachedChanges = new HashSet<string>();
		/// <summary>
		/// Keyed by id property name: the setup action plus the id and adapter PropertyInfo, run
		/// from OnPropertyChanged when that id changes. Registering the same id property twice
		/// makes Add throw.
		/// </summary>
		private Dictionary<string, Tuple<Action<PropertyInfo, PropertyInfo>, PropertyInfo, PropertyInfo>> idToAdapterHandlers = new Dictionary<string, Tuple<Action<PropertyInfo, PropertyInfo>, PropertyInfo, PropertyInfo>>();
		/// <summary>
		/// Keyed by child adapter property name, so a change of that property can copy AutoCommit
		/// down to the new child.
		/// </summary>
		private Dictionary<string, PropertyInfo> managedAdapterProperties = new Dictionary<string, PropertyInfo>();

		/// <summary>
		/// Collections made by CreateCollection; Init, Visit and Dispose walk through them.
		/// </summary>
		private IList<IInternalCollectionManagedEntityAdapter> createdCollections = new List<IInternalCollectionManagedEntityAdapter>();


		/// <summary>
		/// Null means disconnected; IsDisconnected and every id check read this field.
		/// </summary>
		private long? managedEntityId = null;
		private bool autoCommit = false;

		/// <summary>
		/// Stays -1 until assigned through IInternalManagedEntityAdapter.AdapterId.
		/// </summary>
		private long adapterId = -1;

		private IValidator validator;
		private IManagedEntityPresentationAdapter parent;
		private KeepAliveToken keepAliveToken;

		/// <summary>
		/// Subscribing to its own PropertyChanged routes every change notification through
		/// OnPropertyChanged. AutoUpdate starts true, so pushed values are applied without waiting
		/// for a consumer.
		/// </summary>
		public AbstractSingleEntityPresentationAdapter(long? managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource presentationAdapterFactory)
		{
			this.PresentationAdapterFactory = presentationAdapterFactory;

			this.managedEntityId = managedId;
			this.AutoUpdate = true;
			this.GlobalEventDispatcher = NullGlobalEventDispatcher.Instance;
			this.ReleaseCallback = releaseCallback;
			this.PropertyChanged += new PropertyChangedEventHandler(this.OnPropertyChanged);
			this.CreateMeasuredValuesManager();
		}

		/// <summary>
		/// Passing false skips the managed cleanup and the release callback; only
		/// MeasuredValuesManager is disposed.
		/// </summary>
		~AbstractSingleEntityPresentationAdapter()
		{
			Dispose(false);
		}

		public event EventHandler Disconnected;
		public event EventHandler UpdateRequested;

		public event Action<IManagedEntityPresentationAdapter> EntityUpdated;
		public event Action<IManagedEntityPresentationAdapter, string> UncommittedPropertyChanged;
		public event Action<IManagedEntityPresentationAdapter, ValidationMessages> EntityAutoCommitted;

		protected abstract void AdditionalInitialization();

		/// <summary>
		/// Derived initialization runs first, then the child collections are initialized; only an
		/// adapter without a parent goes on to visit the whole graph.
		/// </summary>
		public void Init()
		{
			this.AdditionalInitialization();
            this.createdCollections.Cast<IManagedEntityPresentationAdapter>().Iter(x => x.Init());

			// Call elements creations when the root is initialized so that when this happens we know that all the object graph is completed
			if (this.Parent == null) // Is root
			{
				// Visit starts with this adapter, so the root also receives OnRootInitialized.
				Visit(x =>
				{
					if (x is IInternalSingleManagedEntityAdapter)
					{
						((IInternalSingleManagedEntityAdapter)x).OnRootInitialized();
					}
				});
			}
		}

		public virtual void OnRootInitialized()
		{
		}

		protected internal IGlobalEventDispatcher GlobalEventDispatcher { private get; set; }

		public ITranslationManager TranslationManager { get; set; }

		internal IPropertyAdapter PropertyAdapter { get; set; }

		internal IPropertyInvoker PropertyInvoker { get; set; }
		internal IManagedEntityRepository EntityRepository { get; set; }
		internal IGuiDispatcher GuiDispatcher { get; set; }
		internal IShowAppInWaitStateExecutor BusyOperationExecutor { get; set; }
		protected IPresentationAdapterSource PresentationAdapterFactory { get; private set; }

		private Action<IManagedEntityPresentationAdapter, CallbackAction> ReleaseCallback { get; set; }

		private void CreateMeasuredValuesManager()
		{
			// The closed type is exactly MeasuredValuesManager<TNotify>, so the cast below holds;
			// the constructor gets this adapter and false.
			Type t = typeof(MeasuredValuesManager<>).MakeGenericType(typeof(TNotify));
			this.MeasuredValuesManager = (MeasuredValuesManager<TNotify>)Activator.CreateInstance(t, this, false);
		}

		public void ConnectToBusinessLogic(IGuiBusinessFacade guiBusinessFacade, Func<UserSettings> funGetUserSettings)
		{
			// Hands the facade and the delegate returning UserSettings to MeasuredValuesManager.
			this.MeasuredValuesManager.Connect(guiBusinessFacade, funGetUserSettings);
		}

		public bool AutoCommit
		{
			get { return this.autoCommit; }
			set { this.autoCommit = value; }
		}

		public bool AutoCommitSuggested
		{
			// Derived classes can return false; a parent reads this before copying its AutoCommit
			// onto the child.
			get { return IsAutoCommitOverridable(); }
		}

		public bool AutoUpdate { get; set; }

		protected virtual bool IsAutoCommitOverridable()
		{
			return true;
		}

		/// <summary>
		/// Reading throws while disconnected and setting throws while connected. The id can
		/// therefore only be set after construction without an id or after Disconnect.
		/// </summary>
		public long ManagedEntityId
		{
			get
			{
				if (!this.managedEntityId.HasValue)
				{
					throw new InvalidOperationException("You cannot retrieve the managed entity id in disconnected state");
				}

				return this.managedEntityId.Value;
			}
			internal set
			{
				if (this.managedEntityId.HasValue)
				{
					throw new InvalidOperationException("You cannot set the managed entity id in connected state");
				}

				this.managedEntityId = value;
			}
		}

		public bool IsDisconnected
		{
			get { return !this.managedEntityId.HasValue; }
		}

		protected virtual void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A registered id property rebuilds its linked adapter before the change is treated as
			// an edit.
			if (this.idToAdapterHandlers.ContainsKey(e.PropertyName))
			{
				// This property needs to trigger a change in a presentation adapter
				var info = this.idToAdapterHandlers[e.PropertyName];

				info.Item1(info.Item2, info.Item3);
			}

			// isUpdating is true inside Update, so values written from entity pushes are neither
			// recorded as edits nor committed back. Only properties the PropertyAdapter maps to
			// the entity count as edits.
			if (!this.isUpdating && this.PropertyAdapter.ContainsSourceProperty(e.PropertyName))
			{
				if (this.managedAdapterProperties.ContainsKey(e.PropertyName)) // Assumes all property adapters are for the same PropertyAdapter source
				{
					IManagedEntityPresentationAdapter adapter = (IManagedEntityPresentationAdapter)this.managedAdapterProperties[e.PropertyName].GetValue(this, null);

					// The new child takes this adapter's AutoCommit only if it accepts it.
					if (adapter != null && adapter.AutoCommitSuggested) // Then we should propagate the AutoCommit to our children
					{
						adapter.AutoCommit = this.AutoCommit;
					}
				}

				this.cachedChanges.Add(e.PropertyName);

				// With AutoCommit the edit is committed at once, unless a batch is running;
				// otherwise the change is reported up to the root.
				if (this.AutoCommit)
				{
					DoAutoCommit();
				}
				else
				{
                    // Propagate the indication that this element changed to all ancestors until the root is reached
                    ((IInternalSingleManagedEntityAdapter)this).NotifyUncommittedPropertyChanged(this, e.PropertyName);
				}
			}
            
			// MeasuredValuesManager stays null until the last step of the constructor.
			if (this.MeasuredValuesManager != null)
			{
				this.MeasuredValuesManager.OnSourcePropertyChanged(sender, e);
			}
		}

		/// <summary>
		/// Raises the event on this level, then recurses to the parent with the original adapter,
		/// so each ancestor sees which adapter changed. An edit on a grandchild raises the event on
		/// the grandchild, then the child, then the root.
		/// </summary>
		void IInternalSingleManagedEntityAdapter.NotifyUncommittedPropertyChanged(IInternalSingleManagedEntityAdapter adapter, string propertyName)
		{
			if (this.UncommittedPropertyChanged != null)
			{
				// Notify this adapter
				this.UncommittedPropertyChanged((IManagedEntityPresentationAdapter)adapter, propertyName);
			}

			// Continue bubbling the event in case there is a parent
			if (this.Parent != null)
			{
				((IInternalSingleManagedEntityAdapter)this.Parent).NotifyUncommittedPropertyChanged(adapter, propertyName);
			}
		}

		/// <summary>
		/// Same bubbling as the uncommitted-change path, carrying the validation messages of the
		/// auto-commit.
		/// </summary>
		void IInternalSingleManagedEntityAdapter.NotifyAutoCommitted(IManagedEntityPresentationAdapter adapter, ValidationMessages messages)
		{
			if (this.EntityAutoCommitted != null)
			{
				// Notify this adapter
				this.EntityAutoCommitted(adapter, messages);
			}

			// Continue bubbling the event in case there is a parent
			if (this.Parent != null)
			{
				((IInternalSingleManagedEntityAdapter)this.Parent).NotifyAutoCommitted(adapter, messages);
			}
		}

		/// <summary>
		/// Raises EntityUpdated here and forwards the call up the Parent chain to the root.
		/// </summary>
		void IInternalSingleManagedEntityAdapter.NotifyAdapterUpdated(IManagedEntityPresentationAdapter adapter)
		{
			if (this.EntityUpdated != null)
			{
				// Notify this adapter
				this.EntityUpdated(this);
			}

			// Continue bubbling the event in case there is a parent
			if (this.Parent != null)
			{
				((IInternalSingleManagedEntityAdapter)this.Parent).NotifyAdapterUpdated(this);
			}
		}

		public bool HasUncommittedChanges
		{
			get
			{
				return this.cachedChanges.Count > 0;
			}
		}

		/// <summary>
		/// Both expressions must be plain property accesses such as x =&gt; x.SomeId; anything else
		/// makes the casts throw. The handler is keyed by the id property name and the adapter
		/// property by its own name.
		/// </summary>
		protected void ConnectManagedIdToPresentationAdapter(Expression<Func<TNotify, long?>> fromId, Expression<Func<TNotify, IManagedEntityPresentationAdapter>> toAdapter,
																				Action<PropertyInfo, PropertyInfo> setupAction)
		{
			PropertyInfo fromProp = (PropertyInfo)((MemberExpression)fromId.Body).Member;
			string strFromProp = fromProp.Name;
			PropertyInfo toProp = (PropertyInfo)((MemberExpression)toAdapter.Body).Member;

			idToAdapterHandlers.Add(strFromProp, Tuple.Create(setupAction, fromProp, toProp));

			this.managedAdapterProperties.Add(toProp.Name, toProp);
		}

		/// <summary>
		/// Builds the default setup action. When the id changes, the old child is detached,
		/// disposed if still connected and CascadeDispose is set, and replaced with the factory's
		/// adapter for the new id. A null id clears the property.
		/// </summary>
		protected void ConnectManagedIdToPresentationAdapter(Expression<Func<TNotify, long?>> fromId, Expression<Func<TNotify, IManagedEntityPresentationAdapter>> toAdapter,
															 bool isDirectParent = true)
		{
			Action<PropertyInfo, PropertyInfo> setupAction = (fromIdInfo, toAdapterInfo) =>
															 {
																 long? id = (long?)fromIdInfo.GetValue(this, null);
																 var adapter = (IManagedEntityPresentationAdapter)toAdapterInfo.GetValue(this, null);

																 if (adapter != null)
																 {
																	 if (isDirectParent)
																	 {
																		 // After this the old child no longer bubbles its
																		 // notifications into this adapter.
																		 adapter.Parent = null;
																	 }

																	 if (!adapter.IsDisconnected && this.CascadeDispose)
																	 {
																		 adapter.Dispose();
																	 }
																 }

																 if (id != null)
																 {
																	 // The adapter type comes from the declared type of
																	 // the adapter property, and the child gets the
																	 // current AutoCommit.
																	 var newAdapter = this.PresentationAdapterFactory.GetAdapterByType(toAdapterInfo.PropertyType, id.Value, this.AutoCommit); 

																	 // We don't create new ones but reuse the ones in the pool

																	 toAdapterInfo.SetValue(this, newAdapter, null);

																	 if (isDirectParent)
																	 {
																		 newAdapter.Parent = this;
																	 }
																 }
																 else
																 {
																	 toAdapterInfo.SetValue(this, null, null);
																 }
															 };

			this.ConnectManagedIdToPresentationAdapter(fromId, toAdapter, setupAction);
		}

		/// <summary>
		/// Rebuilds lambdas written against a derived T as TNotify lambdas with the same body and
		/// parameters. The child is treated as a direct child only when both required and
		/// autoPropagateProperty are true.
		/// </summary>
		protected void ConnectManagedIdToPresentationAdapter<T>(Expression<Func<T, long?>> fromId, Expression<Func<T, IManagedEntityPresentationAdapter>> toAdapter,
																bool required = true, bool autoPropagateProperty = true) where T : TNotify
		{
			this.ConnectManagedIdToPresentationAdapter(Expression.Lambda<Func<TNotify, long?>>(fromId.Body, fromId.Parameters),
				Expression.Lambda<Func<TNotify, IManagedEntityPresentationAdapter>>(toAdapter.Body, toAdapter.Parameters), required && autoPropagateProperty);
		}

		/// <summary>
		/// The result is stored and bubbled even when validation failed, so listeners also receive
		/// errors.
		/// </summary>
		private void DoAutoCommit()
		{
			if (!this.suspendAutoCommit)
			{
				this.lastErrors = this.DoCommit();

				((IInternalSingleManagedEntityAdapter)this).NotifyAutoCommitted(this, lastErrors);
			}
		}

		public ValidationMessages Validate()
		{
			// With no validator the result is always Empty.
			this.lastErrors = ValidationMessages.Empty;

			if (this.validator != null)
			{
				this.lastErrors = this.validator.Validate(this);
			}

			return this.lastErrors;
		}

		/// <summary>
		/// With AutoCommit on and nothing pending, edits were already committed, so the last result
		/// is returned without validating again. In manual mode it always validates, even with no
		/// changes.
		/// </summary>
		public ValidationMessages Commit()
		{
			if (!this.AutoCommit || this.cachedChanges.Count > 0)
			{
				this.lastErrors = this.DoCommit();

				return this.lastErrors;
			}

			return this.lastErrors;
		}

		/// <summary>
		/// Validates first and writes only if there are no errors and something is pending. On
		/// errors the messages are returned and cachedChanges stays untouched.
		/// </summary>
		private ValidationMessages DoCommit()
		{
			if (this.IsDisconnected)
			{
				throw new InvalidOperationException("You cannot commit in disconnected state");
			}

			ValidationMessages messages = ValidationMessages.Empty;

			if (this.validator != null)
			{
				messages = this.validator.Validate(this);
			}

			if (!messages.HasErrors && this.cachedChanges.Count > 0)
			{
				// Keeps the order of PropertyAdapter.SourceProperties, filtered to the pending
				// names.
				var allCommitable = this.PropertyAdapter.SourceProperties.Where(x => this.cachedChanges.Contains(x));

				// ToList reads the current values here, before the transaction runs, and maps each
				// adapter name to its entity name.
				ReadOnlyCollection<Tuple<string, object>> commitableValues = allCommitable
							.Select(x => Tuple.Create(this.PropertyAdapter.ResolveToEntity(x), this.PropertyInvoker.GetValue(this, x)))
							.ToList().AsReadOnly();

				Action<ITransactionalEnvironment> innerTransaction = env =>
						{
							// cachedChanges is cleared only after every value was set inside the
							// transaction; if SetValue throws, the pending set survives.
							var entity = env.GetEntity(this.ManagedEntityId);

							foreach (var nameValue in commitableValues.ToArray())
							{
								env.SetValue(entity, nameValue.Item1, nameValue.Item2);
							}

							this.cachedChanges.Clear();
						};

				Action toCall = null;

				// Evaluated before toCall runs, while cachedChanges is still full. Example: with
				// pending {A, B} and only A registered, the post-action variant is used.
				if (this.cachedChanges.All(x => this.noPostActionTriggeringProperties.Contains(x)))
				{
					toCall = () => // No post actions need
					{
						this.EntityRepository.ExecuteSync(innerTransaction);
					};
				}
				else
				{
					toCall = () => // With post actions
					{
						this.EntityRepository.ExecuteSyncWithPostAction(innerTransaction);
					};
				}

				// Without a busy executor the transaction runs directly on the calling thread.
				if (this.BusyOperationExecutor != null)
				{
					this.BusyOperationExecutor.ExecuteInBusyState(toCall);
				}
				else
				{
					toCall();
				}
			}

			return messages;
		}

		/// <summary>
		/// The flag is restored even if the action throws, but the exception then skips the final
		/// auto-commit. On success, edits made in the action are committed once.
		/// </summary>
		public void ExecuteBatch(Action<TNotify> batchAction)
		{
			try
			{
				this.suspendAutoCommit = true;
				batchAction((TNotify)this);
			}
			finally
			{
				this.suspendAutoCommit = false;
			}

			if (this.AutoCommit)
			{
				DoAutoCommit();
			}
		}

		/// <summary>
		/// Set only inside Update; OnPropertyChanged reads it to tell pushed values from user
		/// edits.
		/// </summary>
		private bool isUpdating = false;

		/// <summary>
		/// Applies the pushed values, then drops those names from cachedChanges. Example: Name
		/// edited locally and pending, then a push for Name arrives; after Update, Name is no
		/// longer pending and will not be committed.
		/// </summary>
		public void Update()
		{
			if (this.IsDisconnected)
			{
				throw new InvalidOperationException("You cannot update in disconnected state");
			}

			if (this.cachedUpdates.Count > 0)
			{
				// This flag keeps OnPropertyChanged from treating the values set below as user
				// edits. It is reset even if SetValuesIfDifferent throws.
				this.isUpdating = true;

				try
				{
				List<Tuple<string, object>> nameValues = this.cachedUpdates.Select(x => Tuple.Create(x.Key, x.Value)).ToList();

				this.PropertyInvoker.SetValuesIfDifferent(this, nameValues);

				foreach (var prop in this.cachedUpdates.Keys)
				{
					// As it's an update we remove this properties from the cached changes
					// because it's not a uncommitted change anymore from this point onwards
					this.cachedChanges.Remove(prop);
				}

				this.cachedUpdates.Clear();

				// Finish the bubbling we started when receiving the update call
				((IInternalSingleManagedEntityAdapter)this).NotifyAdapterUpdated(this);
				}
				finally
				{
					this.isUpdating = false;
				}
			}
		}

		public void Synchronize()
		{
			// The callback runs first, then every measured value is re-read from its source.
			this.ReleaseCallback(this, CallbackAction.Synchronize);

			this.MeasuredValuesManager.SynchronizeAllWithSource();
		}

		public void Release()
		{
			this.ReleaseCallback(this, CallbackAction.Release);
		}

		/// <summary>
		/// Clearing the id makes IsDisconnected true; from then on the ManagedEntityId getter,
		/// Commit and Update throw, and the id setter works again.
		/// </summary>
		void IInternalManagedEntityAdapter.Disconnect()
		{
			this.managedEntityId = default(long?);

			if (this.Disconnected != null)
			{
				this.Disconnected(this, new EventArgs());
			}
		}

		long IInternalManagedEntityAdapter.ManagedEntityId
		{
			get
			{
				return this.ManagedEntityId;
			}
		}

		void IInternalManagedEntityAdapter.PushValues(IEnumerable<ChangeParameters> values)
		{
			// Only ValueChanged entries whose entity property the PropertyAdapter can map are
			// taken.
			foreach (var item in values.Where(x => x.Action == ManagedEntityChangedAction.ValueChanged && this.PropertyAdapter.CanResolveFromEntity(x.Property)))
			{
				string prop = this.PropertyAdapter.ResolveFromEntity(item.Property);

				object toUpdate = null;

				// Key properties require a special treatment
				if (prop.EndsWith("ManagedId"))
				{
					// For names ending in ManagedId the pushed value is taken as an entity and
					// reduced to its ManagedId; a null value gives null, and a non-null value that
					// is not an IManagedEntity makes the cast throw.
					toUpdate = ((IManagedEntity)item.Value)?.ManagedId;
				}
				else
				{
					toUpdate = item.Value;
				}

				if (!this.cachedUpdates.ContainsKey(prop))
				{
					this.cachedUpdates.Add(prop, toUpdate);
				}
				else
				{
					this.cachedUpdates[prop] = toUpdate;
				}
			}

			// Update is marshalled to the GUI dispatcher. With AutoUpdate off, UpdateRequested
			// asks the consumer to call Update; with no subscriber the values stay cached until
			// Update is called.
			if (this.cachedUpdates.Count > 0)
			{
				if (this.AutoUpdate)
				{
					this.GuiDispatcher.Invoke(this.Update);
				}
				else if (this.UpdateRequested != null)
				{
					this.GuiDispatcher.Invoke(() => this.UpdateRequested(this, new EventArgs()));
				}
			}
		}

		/// <summary>
		/// Matches only the exact runtime type T, not subclasses, searching from this adapter down.
		/// With several matches the last visited wins; with none, or when this adapter is
		/// disconnected, default(T) is returned.
		/// </summary>
		public T Find<T>(long id) where T : IManagedEntityPresentationAdapter
		{
			IManagedEntityPresentationAdapter found = null;

			if (!this.IsDisconnected)
			{
				this.Visit(x =>
						   {
							   if (x.GetType().Equals(typeof(T))
								   && !x.IsDisconnected
								   && x.ManagedEntityId == id
									)
							   {
								   found = x;
							   }
						   });
			}

			return (T)found;
		}

		/// <summary>
		/// Climbs the parent chain while the parent implements the internal interface, then
		/// collects every node of the graph assignable to T, the root included.
		/// </summary>
		protected IList<T> FindAllFromRoot<T>()
		{
			if (this.Parent != null && this.parent is IInternalSingleManagedEntityAdapter)
			{
				return ((IInternalSingleManagedEntityAdapter)this.Parent).FindAllFromRoot<T>();
			}
			else
			{
				var found = new List<T>();

				this.Visit(x =>
						   {
							   if (x is T)
							   {
								   found.Add((T)x);
							   }
						   });

				return found;
			}
		}

		IList<T> IInternalSingleManagedEntityAdapter.FindAllFromRoot<T>()
		{
			return this.FindAllFromRoot<T>();
		}

		IGuiDispatcher IInternalManagedEntityAdapter.GuiDispatcher
		{
			get
			{
				return this.GuiDispatcher;
			}
			set
			{
				this.GuiDispatcher = value;
			}
		}

		bool IInternalManagedEntityAdapter.CascadeDispose
		{
			get
			{
				return this.CascadeDispose;
			}
			set
			{
				this.CascadeDispose = value;
			}
		}

		private bool CascadeDispose { get; set; }

		/// <summary>
		/// Needs a connected adapter, because ManagedEntityId throws otherwise; U is the type whose
		/// member names the collection. The new collection joins createdCollections.
		/// </summary>
		protected ManagedPresentationAdapterCollection<T> CreateCollection<T, U>(Expression<Func<U, object>> propOnParent) where T : IManagedEntityPresentationAdapter
		{
			var collection = this.PresentationAdapterFactory.CreateManagedCollection<T>(this.ManagedEntityId, ReflectionHelper.ResolveMember(propOnParent), this);

			this.createdCollections.Add((IInternalCollectionManagedEntityAdapter)collection);

			return collection;
		}

		/// <summary>
		/// Pre-order walk: this adapter first, then each created collection recursively. Children
		/// linked only through an id property are not reached from here.
		/// </summary>
		public void Visit(Action<IManagedEntityPresentationAdapter> visitor)
		{
			visitor(this);

			foreach (var coll in this.createdCollections)
			{
				((IManagedEntityPresentationAdapter)coll).Visit(visitor);
			}
		}

		public virtual void Translate()
		{
		}

		/// <summary>
		/// The setter raises a change notification, which also passes through OnPropertyChanged.
		/// </summary>
		public IManagedEntityPresentationAdapter Parent
		{
			get
			{
				return this.parent;
			}
			set
			{
				this.parent = value;
				this.OnPropertyChanged("Parent");
			}
		}

		/// <summary>
		/// Recurses up the parent chain; an adapter without a parent is its own root.
		/// </summary>
		public IManagedEntityPresentationAdapter Root
		{
			get
			{
				if (this.Parent != null)
				{
					return this.Parent.Root;
				}
				else
				{
					return this;
				}
			}
		}

		protected void AddNoPostActionRequiringProperty<TResult>(Expression<Func<TNotify, TResult>> property)
		{
			// The member name is resolved from the expression, e.g. x => x.Comment registers
			// "Comment".
			this.noPostActionTriggeringProperties.Add(ReflectionHelper.ResolveMember(property));
		}

		IPropertyAdapter IInternalSingleManagedEntityAdapter.PropertyAdapter
		{
			get
			{
				return this.PropertyAdapter;
			}
			set
			{
				this.PropertyAdapter = value;
			}
		}

		/// <summary>
		/// Managed cleanup only when called from Dispose. Clearing the handlers stops id changes
		/// from rebuilding children, collections are disposed only with CascadeDispose, and Release
		/// hands the entity back through the callback.
		/// </summary>
		private void Dispose(bool isDisposing)
		{
			if (isDisposing)
			{
				this.idToAdapterHandlers.Clear();

				// Dispose all lower levels collections
				if (this.CascadeDispose)
				{
					this.createdCollections.OfType<IDisposable>().Iter(x => x.Dispose());
					this.createdCollections.Clear();
				}

				// Release the entity in the entity manager
				this.Release();
			}

			this.MeasuredValuesManager.Dispose();
		}

		public virtual void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this); // No need to run the finalizer as we have cleaned everything
		}

		public MeasuredValuesManager<TNotify> MeasuredValuesManager { get; private set; }

		IValidator IInternalManagedEntityAdapter.Validator
		{
			get
			{
				return this.validator;
			}
			set
			{
				this.validator = value;
			}
		}

		long IInternalManagedEntityAdapter.AdapterId
		{
			get
			{
				return this.adapterId;
			}

			set
			{
				this.adapterId = value;
			}
		}

		void IInternalSingleManagedEntityAdapter.BroadcastSubgeneratorConnectionChanged(SubgeneratorPresentationAdapter subGen, bool wasConnected)
		{
			this.BroadcastSubgeneratorConnectionChanged(subGen, wasConnected);
		}

		/// <summary>
		/// Forwards up to the root, then visits the whole graph and calls
		/// OnSubgeneratorConnectionChanged on each single-entity adapter, the root included.
		/// </summary>
		protected void BroadcastSubgeneratorConnectionChanged(SubgeneratorPresentationAdapter subGen, bool wasConnected)
		{
			// NOTE: The way we are doing it here could be improved by walking up the tree since this is being initiated by a SubgeneratorPresentationAdapter
			// In any case since this will not be a bottleneck it's not something we'll do unless the performance of this becomes an issue

			if (this.Root == this) // Is the root
			{
				this.Visit(x =>
				           {
					           if (x is IInternalSingleManagedEntityAdapter)
					           {
						           ((IInternalSingleManagedEntityAdapter)x).OnSubgeneratorConnectionChanged(subGen, wasConnected);
					           }
				           });
			}
			else
			{
				((IInternalSingleManagedEntityAdapter)this.Parent).BroadcastSubgeneratorConnectionChanged(subGen, wasConnected);
			}
		}

		void IInternalSingleManagedEntityAdapter.OnSubgeneratorConnectionChanged(SubgeneratorPresentationAdapter subGen, bool wasConnected) // This is to avoid to expose a public function that should not be called from outside
		{
			this.OnSubgeneratorConnectionChanged(subGen, wasConnected);
		}

		/// <summary>
		/// Hook for derived adapters, reached only through the root's broadcast.
		/// </summary>
		protected virtual void OnSubgeneratorConnectionChanged(SubgeneratorPresentationAdapter subGen, bool wasConnected)
		{
			// Does nothing by default
		}

		KeepAliveToken IInternalManagedEntityAdapter.KeepAliveToken
		{
			get
			{
				return this.keepAliveToken;
			}
			set
			{
				this.keepAliveToken = value;
			}
		}

		/// <summary>
		/// Read-only here; the token is assigned through
		/// IInternalManagedEntityAdapter.KeepAliveToken.
		/// </summary>
		public KeepAliveToken KeepAliveToken
		{
			get
			{
				return this.keepAliveToken;
			}
		}
	}
}
