namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RENMENO.EvbeZa.Domain.Infrastructure;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ManagedEntities.Reflection;
    using RENMENO.EvbeZa.Domain.ProjectManager;
    using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

    /// <summary>
    ///   This class is the main implementation of the adapter pattern.
    /// </summary>
    public class PresentationAdapterRepository : IDisposable, IPresentationAdapterRepository, IPresentationAdapterSource
    {
        /// <summary>
        /// Source of AdapterId values; each new adapter or collection takes the current value and
        /// then increments it, so ids are unique within this repository and are never reused after
        /// removal.
        /// </summary>
        private long adapterCount;

        /// <summary>
        /// Specifies whether adapters that are created by the repository should
        /// destroy created child adapters when the owning adapter is deleted.
        /// </summary>
        private bool cascadeDeleteOnCreatedAdapters = true;

        /// <summary>
        /// Defaults to a no-op so GetAdapterWithParent can invoke it without a null check;
        /// assigning null through AdditionalCreateAction makes adapter creation throw.
        /// </summary>
        private Action<IManagedEntityPresentationAdapter> additionalCreateAction = x => { };

        /// <summary>
        /// Gets or sets the main event source.
        /// </summary>
        /// <value>The main event source / event distributor.</value>
        public IGlobalEventDispatcher GlobalEventDispatcher { private get; set; }

        /// <summary>
        ///   Gets or sets the managed entity repository.
        /// </summary>
        /// <value>The managed entity repository.</value>
        private IManagedEntityRepository ManagedEntityRepository { get; set; }

        /// <summary>
        ///   Gets or sets the entity property container factory.
        /// </summary>
        /// <value>The entity property container factory.</value>
        private IPropertyAdapterFactory PropertyAdapterFactory { get; set; }

        /// <summary>
        ///   Gets or sets the project access.
        /// </summary>
        /// <value>The project access.</value>
        private IProjectAccess ProjectAccess { get; set; }

        /// <summary>
        ///   Gets or sets the GUI dispatcher.
        /// </summary>
        /// <value>The GUI dispatcher.</value>
        private IGuiDispatcher GuiDispatcher { get; set; }

        /// <summary>
        ///   Gets or sets the property invoker.
        /// </summary>
        /// <value>The property invoker.</value>
        private IPropertyInvoker PropertyInvoker { get; set; }

        /// <summary>
        ///   Gets or sets the adapter store.
        /// </summary>
        /// <value>The adapter store.</value>
        private IPresentationAdapterStore AdapterStore { get; set; }

        /// <summary>
        ///   Gets or sets the adapter factory module.
        /// </summary>
        /// <value>The adapter factory module.</value>
        private IAdapterFactoryModule AdapterFactoryModule { get; set; }

        /// <summary>
        ///   Sets the action that is executed for every newly created adapter.
        /// </summary>
        /// <value>The additional create action.</value>
        public Action<IManagedEntityPresentationAdapter> AdditionalCreateAction
        {
            set
            {
                this.additionalCreateAction = value;
            }
        }

        /// <summary>
        ///   Initializes a new instance of the <see cref = "PresentationAdapterRepository" /> class.
        /// </summary>
        /// <param name = "managedEntityRepository">The managed entity repository.</param>
        /// <param name = "propertyAdapterFactory">The entity property container factory.</param>
        /// <param name = "dispatcher">The dispatcher.</param>
        /// <param name = "showInWaitStateExec">The show in wait state exec.</param>
        public PresentationAdapterRepository(IManagedEntityRepository managedEntityRepository, IPropertyAdapterFactory propertyAdapterFactory, IGuiDispatcher dispatcher, IShowAppInWaitStateExecutor showInWaitStateExec)
        {
            // The store holds adapters through weak references, so an adapter nobody references
            // anymore can be collected without being removed explicitly.
            this.AdapterStore = new WeakReferenceTransientPresentationAdapterStore();

            this.GuiDispatcher = dispatcher;
            // Placeholder dispatcher so the property is never null before a real dispatcher is
            // assigned.
            this.GlobalEventDispatcher = NullGlobalEventDispatcher.Instance;
            this.ManagedEntityRepository = managedEntityRepository;
            this.PropertyAdapterFactory = propertyAdapterFactory;
            // Property reads go through a cache backed by the entity repository's Get method.
            this.PropertyInvoker = new PropertyInvokerWithCache(managedEntityRepository.Get);
            // The factory module shares this repository's dependencies and routes adapter release
            // through OnCallbackAction, so disposed adapters leave the store.
            this.AdapterFactoryModule = new AdapterFactoryModule(this.GuiDispatcher)
                {
                    ManagedEntityRepository = this.ManagedEntityRepository, 
                    PropertyAdapterFactory = this.PropertyAdapterFactory, 
                    PropertyInvoker = this.PropertyInvoker,
                    ReleaseCallback = OnCallbackAction,
                    BusyOperationExecutor = showInWaitStateExec
                };

            // These subscriptions keep adapters in sync with the model; Dispose removes them, and
            // without that the entity repository keeps this instance alive.
            this.ManagedEntityRepository.EntityChanged += this.ManagedEntityRepositoryManagedEntityChanged;
            this.ManagedEntityRepository.EntityLifecycleEvent += this.ManagedEntityRepositoryLifecycleEvent;
        }

        private void ManagedEntityRepositoryLifecycleEvent(object sender, ManagedEntityLifecycleEventArgs e)
        {
            if (e.Removed)
            {
                // Every adapter registered for the removed entity is disconnected so it stops
                // receiving value pushes.
                var componentAdapters = this.AdapterStore.GetPresentersForId(e.ManagedId);

                foreach (var adapter in componentAdapters)
                {
                    adapter.Disconnect();
                    // Runs once per adapter with the same id; a repeated call finds the entry
                    // already gone.
                    this.AdapterStore.Remove(e.ManagedId);
                }
            }
        }

        private void ManagedEntityRepositoryManagedEntityChanged(object sender, ManagedEntityChangedEventArgs e)
        {
            if (e.Events.Count > 0)
            {
                // Only keys that are managed entities are handled; other keys in the event map are
                // skipped.
                foreach (var item in e.Events.Keys.OfType<IManagedEntity>())
                {
                    var id = item.ManagedId.Value;
                    IList<IInternalManagedEntityAdapter> presenters = this.AdapterStore.GetPresentersForId(id);
                    if (presenters.Count > 0)
                    {
                        foreach (var presenter in presenters)
                        {
                            // Disconnected adapters belong to removed entities and are skipped.
                            if (!presenter.IsDisconnected)
                            {
                                try
                                {
                                    presenter.PushValues(e.Events[item]);
                                }
                                catch (Exception ex)
                                {
                                    // Wraps the failure with the adapter id so the failing adapter
                                    // can be identified; the rest of the presenters are not
                                    // updated once one throws.
                                    throw new Exception(string.Format("Adapter {0} could not update its values!", presenter.AdapterId), ex);
                                }
                            }
                        }
                    }
                }
            }
        }

        public TPObject GetAdapterNoAutoCommit<TPObject>(long managedId) where TPObject : IManagedEntityPresentationAdapter
        {
            return GetAdapter<TPObject>(managedId, false);
        }

        /// <summary>
        ///   Creates the presentation adapter.
        /// </summary>
        /// <param name = "managedId">The shmodel entity id.</param>
        /// <returns>The created object of type <typeparamref name = "TPObject" /> or null if there is no mapping.</returns>
        /// <exception cref = "InvalidConfigurationException">The given <paramref name = "managedId" /> does already exist in the repository, but of specified type <typeparamref name = "TPObject" />.</exception>
        /// <typeparam name = "TPObject">The tye of the presentation adapter to create.</typeparam>
        public TPObject GetAdapter<TPObject>(long managedId, bool enableAutoCommit = true) where TPObject : IManagedEntityPresentationAdapter
        {
            return GetAdapterWithParent<TPObject>(managedId, null, enableAutoCommit);
        }

        public TPObject GetAdapterWithParent<TPObject>(long managedId, IManagedEntityPresentationAdapter parent) where TPObject : IManagedEntityPresentationAdapter
        {
            return GetAdapterWithParent<TPObject>(managedId, parent, false);
        }

        /// <summary>
        ///   Creates the presentation adapter.
        /// </summary>
        /// <param name = "managedId">The shmodel entity id.</param>
        /// <param name = "enableAutoCommit"><c>true</c> to create a proxy object that will commit value to the model when a property changes.</param>
        /// <returns>The created object of type <typeparamref name = "TPObject" /> or null if there is no mapping.</returns>
        /// <exception cref = "InvalidConfigurationException">The given <paramref name = "managedId" /> does already exist in the repository, but of specified type <typeparamref name = "TPObject" />.</exception>
        /// <typeparam name = "TPObject">The tye of the presentation adapter to create.</typeparam>
        public TPObject GetAdapterWithParent<TPObject>(long managedId, IManagedEntityPresentationAdapter parent, bool enableAutoCommit) where TPObject : IManagedEntityPresentationAdapter
        {
            // The store is keyed by id and adapter type, so one entity can have one adapter of
            // each type.
            var found = (TPObject)AdapterStore.GetAdapter(managedId, typeof(TPObject));
            if (found != null)
            {
                return found;
            }
            else
            {
                var created = CreateAdapterFor<TPObject>(managedId);

                // AutoCommit is set only when the adapter suggests it; otherwise the
                // enableAutoCommit argument is ignored.
                if (((TPObject)created).AutoCommitSuggested)
                {
                    ((TPObject)created).AutoCommit = enableAutoCommit;
                }

                created.AdapterId = this.adapterCount;
                this.adapterCount++;

                if (parent != null)
                {
                    // A null parent leaves any parent the factory assigned unchanged.
                    created.Parent = parent;
                }

                ((TPObject)created).Init();
                // The adapter is registered only after Init, so a lookup never finds an adapter
                // that is not yet initialized; if Init throws, nothing is stored.
                this.AdapterStore.Add(managedId, created);
                created.CascadeDispose = this.cascadeDeleteOnCreatedAdapters;
                var presentationAdapter = (IManagedEntityPresentationAdapter)created;
                // Runs last, so the action sees a fully initialized and registered adapter.
                this.additionalCreateAction(presentationAdapter);
                return (TPObject)created;
            }
        }

        public IManagedEntityPresentationAdapter GetAdapterByType(Type type, long managedId)
        {
            return GetAdapterByType(type, managedId, false);
        }

        public IManagedEntityPresentationAdapter GetAdapterByType(Type type, long managedId, bool enableAutoCommit)
        {
            // Looks up the two-parameter GetAdapter by name; this works because GetAdapter has a
            // single overload, and adding another makes GetMethod throw an ambiguity error.
            System.Reflection.MethodInfo method = this.GetType().GetMethod("GetAdapter");
            System.Reflection.MethodInfo genericMethod = method.MakeGenericMethod(new [] { type });
            // The type argument must satisfy the IManagedEntityPresentationAdapter constraint, or
            // MakeGenericMethod throws; exceptions from GetAdapter arrive wrapped in
            // TargetInvocationException.
            return (IManagedEntityPresentationAdapter)genericMethod.Invoke(this, new object[] { managedId, enableAutoCommit });
        }

        public ManagedPresentationAdapterCollection<TPObject> CreateManagedCollection<TPObject>(long managedEntityId, string propOnparent, IManagedEntityPresentationAdapter parent) where TPObject : IManagedEntityPresentationAdapter
        {
            // Collections are stored under the entity id and the element type, the same key an
            // adapter of TPObject for that id would use.
            var found = (ManagedPresentationAdapterCollection<TPObject>)AdapterStore.GetAdapter(managedEntityId, typeof(TPObject));
            if (found != null)
            {
                return found;
            }

            var collection = new ManagedPresentationAdapterCollection<TPObject>(managedEntityId, propOnparent, OnCallbackAction, this, parent) { GuiDispatcher = GuiDispatcher };

            IInternalCollectionManagedEntityAdapter internalCollection = collection;
            internalCollection.CascadeDispose = this.cascadeDeleteOnCreatedAdapters;
            internalCollection.AdapterId = this.adapterCount;
            this.adapterCount++;

            // The collection is stored before its children are loaded, so child adapters created
            // while loading can find it.
            this.AdapterStore.Add(managedEntityId, collection);

            internalCollection.SetInitialChildren(this.ManagedEntityRepository.GetChildrenFor(managedEntityId, propOnparent));
            return collection;
        }

        /// <summary>
        ///   Creates an adapter of type <typeparamref name = "TPObject" /> for the given <paramref name = "managedId">managed id</paramref>.
        /// </summary>
        /// <param name = "managedId">The managed id.</param>
        /// <typeparam name = "TPObject">The type of presentation adapter to assign</typeparam>
        private IInternalManagedEntityAdapter CreateAdapterFor<TPObject>(long managedId) where TPObject : IManagedEntityPresentationAdapter
        {
            return AdapterFactoryModule.CreateAdapterFor(managedId, typeof(TPObject), this);
        }

        public IList<TPObject> CreateList<TPObject>(long[] managedIds) where TPObject : IManagedEntityPresentationAdapter
        {
            var ret = new List<TPObject>();

            foreach (var item in managedIds)
            {
                ret.Add(GetAdapterNoAutoCommit<TPObject>(item));
            }

            return ret;
        }

        private void OnCallbackAction(IManagedEntityPresentationAdapter callingAdapter, CallbackAction action)
        {
            if (action == CallbackAction.Release)
            {
                // The disposing adapter is removed from the store, so a later request creates a
                // fresh one.
                AdapterStore.Remove((IInternalManagedEntityAdapter)callingAdapter);
            }
            else if (action == CallbackAction.Synchronize)
            {
                var callingAdapterInternal = callingAdapter as IInternalSingleManagedEntityAdapter;

                if (callingAdapterInternal != null)
                {
                    // Synchronize rereads the current model values for every property of the
                    // adapter and pushes them as change notifications; collection adapters are
                    // ignored here.
                    var vals = ManagedEntityRepository.GetValuesFor(callingAdapterInternal.ManagedEntityId, callingAdapterInternal.PropertyAdapter.EntityProperties);
                    callingAdapterInternal.PushValues(vals.Select(x => ChangeParameters.CreateChanged(x.Item1, x.Item2)).ToArray());
                }
            }
        }

        public void VisitAll(Action<IManagedEntityPresentationAdapter> visitor)
        {
            AdapterStore.VisitAll(visitor);
        }

        public void Dispose()
        {
            // Unsubscribing first ensures no change events reach adapters while the store is being
            // disposed.
            this.ManagedEntityRepository.EntityChanged -= this.ManagedEntityRepositoryManagedEntityChanged;
            this.ManagedEntityRepository.EntityLifecycleEvent -= this.ManagedEntityRepositoryLifecycleEvent;

            if (AdapterStore is IDisposable)
            {
                ((IDisposable)AdapterStore).Dispose();
            }
        }
    }
}
