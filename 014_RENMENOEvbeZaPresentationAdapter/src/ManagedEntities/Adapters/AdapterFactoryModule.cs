/*
 * Builds presentation adapters for a managed entity id. CreateAdapterFor sends the requested type
 * down one of two paths, single entity or child collection, by checking its generic base. Each
 * path loads the entity from ManagedEntityRepository and picks the concrete adapter class by exact
 * type comparison. It then hands the new adapter this module's shared collaborators and assigns
 * the GUI dispatcher and a keep-alive token. The internal properties are read with no null checks,
 * so the repository, property adapter factory, invoker and release callback must be assigned
 * before the first CreateAdapterFor call.
 */
using System;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities.Reflection;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.PresentationAdapter.Validation.Implementations;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
    /// <summary>
    /// IAdapterFactorModule for this namespace
    /// </summary>
    class AdapterFactoryModule : IAdapterFactoryModule
    {
        /// <summary>
        /// Get or set the  Global Event Dispatcher. Set to 
        /// <code>NullGlobalEventDispatcher.Instance</code> on creation.
        /// </summary>
        public IGlobalEventDispatcher GlobalEventDispatcher { private get; set; }

        /// <summary>
        /// Getter/Setter for IManagedEntityRepository
        /// </summary>
        internal IManagedEntityRepository ManagedEntityRepository { get; set; }

        /// <summary>
        /// IPropertyAdapterFactory property getter
        /// </summary>
        internal IPropertyAdapterFactory PropertyAdapterFactory { get; set; }

        /// <summary>
        /// IPropertyInvoker property getter
        /// </summary>
        internal IPropertyInvoker PropertyInvoker { get; set; }

        /// <summary>
        /// Action for release callback
        /// </summary>
        internal Action<IManagedEntityPresentationAdapter, CallbackAction> ReleaseCallback { get; set; }

        /// <summary>
        /// Getter/Setter for IShowAppInWaitStateExecutor
        /// </summary>
        internal IShowAppInWaitStateExecutor BusyOperationExecutor { get; set; }

        //Dispatcher for GUIThread
        private IGuiDispatcher guiDispatcher;
        
        /// <summary>
        /// Set up an instance that can be used to create PresentationAdapter instances that support the IManagedEntityPresentationAdapter interface.
        /// </summary>
        public AdapterFactoryModule(IGuiDispatcher guiDispatcher)
        {
            // Starts with a null-object dispatcher, so the property holds a usable value even if
            // the host never assigns one.
            this.GlobalEventDispatcher = NullGlobalEventDispatcher.Instance;
            // The one dispatcher passed in here is handed to every adapter and collection this
            // module creates.
            this.guiDispatcher = guiDispatcher;
        }

        /// <summary>
        /// Return an instance of 'type' for the managed entity with the given id.
        /// </summary>
        /// <param name="managedId">The id of the ManagedEntity for wich to create an instance.</param>
        /// <param name="type">The type of the resulting PresentationAdapter instance</param>
        /// <param name="factory">Reference to the <see cref="IPresentationAdapterSource"/> for which this factory module was added.</param>
        /// <returns>An instance of 'type' that can be used in the data bindings with a management view.</returns>
        public IInternalManagedEntityAdapter CreateAdapterFor(long managedId, Type type, IPresentationAdapterSource factory)
        {
            // The single-entity family is tested first. The check is made against the open generic
            // definition, so a type deriving from any closed
            // AbstractSingleEntityPresentationAdapter<T> matches, whatever its T.
            if(ReflectionHelper.IsSubclassOfRawGeneric(typeof(AbstractSingleEntityPresentationAdapter<>), type) )
            {
                // The argument order changes here: the private creators take the type first and
                // the id second.
                return this.CreateForSingleEntity(type, managedId, factory);
            }

            // A collection type such as GeneratorsPresentationAdapter, which derives from
            // ManagedPresentationAdapterCollection<GeneratorPresentationAdapter>, matches this
            // check and takes the list path.
            if(ReflectionHelper.IsSubclassOfRawGeneric(typeof(ManagedPresentationAdapterCollection<>), type) )
            {
                return this.CreateListOfChildren(type, managedId, factory);
            }

            // A type outside both generic families is rejected before any repository access.
            throw new InvalidOperationException("Type not supported");
            
        }

        /// <summary>
        /// Create settings for a single managed entity that has been found
        /// </summary>
        /// <param name="presenterType">Type of presentation adapter</param>
        /// <param name="managedId">managed id for the entity the presentation adapter will be reflecting</param>
        /// <param name="factory">Reference to the <see cref="IPresentationAdapterSource"/> for which this factory module was added.</param>
        /// <returns>Initiated <see cref="IInternalManagedEntityAdapter"/></returns>
        private IInternalManagedEntityAdapter CreateForSingleEntity(Type presenterType, long managedId, IPresentationAdapterSource factory)
        {
            // The entity is loaded first because its runtime type chooses the property adapter and
            // its ManagedId keys the keep-alive token at the end.
            var entity = this.ManagedEntityRepository.Get(managedId);
            var managedEntityType = entity.GetType();
            // The property adapter is looked up for the pair of presenter type and the entity's
            // runtime type. Two presenter types over the same entity class can therefore get
            // different property adapters.
            var propertyAdapter = PropertyAdapterFactory.Get(presenterType, managedEntityType);

            // Every branch below either assigns this or throws, so it is never null after the
            // chain.
            IInternalManagedEntityAdapter newAdapter = null;
            // Types are matched with Equals, not assignability. A subclass of a listed adapter
            // would fall through to the final throw even though it passed the generic check.
            if(presenterType.Equals(typeof(ProjectPresentationAdapter)))
            {
                // The object initializer runs after the constructor, so the constructor itself
                // cannot use the repository, property adapter, invoker or busy executor.
                newAdapter = new ProjectPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker,
                    BusyOperationExecutor = this.BusyOperationExecutor
                };
                // The validator is assigned through the internal interface after construction.
                // Five branches do this: Project, LoadProfile, Location, ModuleType and
                // GlobalSettings. The other adapters keep whatever validator they have by default.
                newAdapter.Validator = new ProjectValidator(); 
            }
            else if(presenterType.Equals(typeof(CablePresentationAdapter)))
            {
                // Cable adapters get no BusyOperationExecutor and no validator; only the three
                // shared collaborators are set.
                newAdapter = new CablePresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if (presenterType.Equals(typeof(CableLossesPresentationAdapter)))
            {
                newAdapter = new CableLossesPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if (presenterType.Equals(typeof(CableStatisticsPresentationAdapter)))
            {
                newAdapter = new CableStatisticsPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if(presenterType.Equals(typeof(CountryPresentationAdapter)))
            {
                newAdapter = new CountryPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if(presenterType.Equals(typeof(GeneratorPresentationAdapter)))
            {
                // Generator is one of the four adapter types given the BusyOperationExecutor,
                // along with Project, Subinstallation and Subgenerator.
                newAdapter = new GeneratorPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker,
                    BusyOperationExecutor = this.BusyOperationExecutor
                };
            }
            else if(presenterType.Equals(typeof(LoadProfilePresentationAdapter)))
            {
                newAdapter = new LoadProfilePresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
                // This validator is named by its Domain namespace path, while the unqualified
                // validators in other branches resolve through this file's usings.
                newAdapter.Validator = new Domain.Validation.Implementation.LoadProfileValidator();
            }
            else if(presenterType.Equals(typeof(LocationPresentationAdapter)))
            {
                newAdapter = new LocationPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
                newAdapter.Validator = new LocationValidator();
            }
            else if(presenterType.Equals(typeof(ModuleTypePresentationAdapter)))
            {
                newAdapter = new ModuleTypePresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker,
                };
                // ModuleType follows the same pattern: its validator comes from the Domain
                // namespace and is assigned after the initializer.
                newAdapter.Validator = new Domain.Validation.Implementation.ModuleTypeValidator();
            }
            else if(presenterType.Equals(typeof(MPPTrackerPresentationAdapter)))
            {
                newAdapter = new MPPTrackerPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if(presenterType.Equals(typeof(PowerGridPresentationAdapter)))
            {
                newAdapter = new PowerGridPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if(presenterType.Equals(typeof(RegionPresentationAdapter)))
            {
                newAdapter = new RegionPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if (presenterType.Equals(typeof(SubprojectPresentationAdapter)))
            {
                newAdapter = new SubprojectPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if (presenterType.Equals(typeof(GlobalSettingsPresentationAdapter)))
            {
                newAdapter = new GlobalSettingsPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
                // GlobalSettings is the only settings adapter given a validator; UserSettings
                // below gets none.
                newAdapter.Validator = new GlobalSettingsValidator();
            }
            else if (presenterType.Equals(typeof(UserSettingsPresentationAdapter)))
            {
                newAdapter = new UserSettingsPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository =this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if (presenterType.Equals(typeof(ModuleManufacturerPresentationAdapter)))
            {
                newAdapter = new ModuleManufacturerPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if(presenterType.Equals(typeof(InverterTypePresentationAdapter)))
            {
                newAdapter = new InverterTypePresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else if(presenterType.Equals(typeof(SubinstallationPresentationAdapter)))
            {
                // Subinstallation receives the busy-operation executor in addition to the three
                // shared collaborators.
                newAdapter = new SubinstallationPresentationAdapter(managedId, ReleaseCallback, factory)
                                 {
                                     EntityRepository = this.ManagedEntityRepository,
                                     PropertyAdapter = propertyAdapter,
                                     PropertyInvoker = PropertyInvoker,
                                     BusyOperationExecutor = this.BusyOperationExecutor
                                 };
            }
            else if(presenterType.Equals(typeof(SubgeneratorPresentationAdapter)))
            {
                newAdapter = new SubgeneratorPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker,
                    BusyOperationExecutor = this.BusyOperationExecutor
                };
            }
            else if (presenterType.Equals(typeof(ConsumptionDataPresentationAdapter)))
            {
                newAdapter = new ConsumptionDataPresentationAdapter(managedId, ReleaseCallback, factory)
                                 {
                                     EntityRepository = this.ManagedEntityRepository,
                                     PropertyAdapter = propertyAdapter,
                                     PropertyInvoker = PropertyInvoker
                                 };
            }
            else if (presenterType.Equals(typeof(WeatherDataPresentationAdapter)))
            {
                newAdapter = new WeatherDataPresentationAdapter(managedId, ReleaseCallback, factory)
                {
                    EntityRepository = this.ManagedEntityRepository,
                    PropertyAdapter = propertyAdapter,
                    PropertyInvoker = PropertyInvoker
                };
            }
            else
            {
                // This is reached when a type passes the single-entity generic check but is not
                // listed above. Adding a new adapter class therefore needs a branch here as well
                // as the subclassing.
                throw new InvalidOperationException(string.Format("This presentation adapter factory module does not support the type {0}", presenterType));
            }

            // These two steps are common to every branch, so they run after the chain instead of
            // inside each initializer.
            newAdapter.GuiDispatcher = guiDispatcher;
            // The token is keyed by the loaded entity's own ManagedId rather than the managedId
            // argument. The two would differ only if the repository returned an entity under
            // another id.
            newAdapter.KeepAliveToken = this.ManagedEntityRepository.GetForKeepAliveTokenFor(entity.ManagedId.Value);

            return newAdapter;
        }

        /// <summary>
        /// Create settings for a collection of managed entities that has been found
        /// </summary>
        /// <param name="presenterType">Type of presentation adapter</param>
        /// <param name="managedId">managed id for the entity the presentation adapter will be reflecting</param>
        /// <param name="factory">Reference to the <see cref="IPresentationAdapterSource"/> for which this factory module was added.</param>
        /// <returns>Initiated <see cref="IInternalManagedEntityAdapter"/></returns>
        private IInternalManagedEntityAdapter CreateListOfChildren(Type presenterType, long managedId, IPresentationAdapterSource factory)
        {
            // The entity is loaded here only so that its ManagedId can key the keep-alive token at
            // the end.
            var entity = this.ManagedEntityRepository.Get(managedId);
            var entityType = entity.GetType();

            // The collection adapters need the internal collection interface, because
            // SetInitialChildren and PropertyOnParent are used below.
            IInternalCollectionManagedEntityAdapter result = null;
            if (presenterType.Equals(typeof(SubprojectsPresentationAdapter)))
            {
                // Collection adapters get only the id, release callback and factory. Each concrete
                // class fixes its own property name, for example "Generators" in
                // GeneratorsPresentationAdapter, and passes a null parent to the base class.
                result = new SubprojectsPresentationAdapter(managedId, ReleaseCallback, factory);
            }
            else if (presenterType.Equals(typeof(SubinstallationsPresentationAdapter)))
            {
                result = new SubinstallationsPresentationAdapter(managedId, ReleaseCallback, factory);
            }
            else if (presenterType.Equals(typeof(GeneratorsPresentationAdapter)))
            {
                result = new GeneratorsPresentationAdapter(managedId, ReleaseCallback, factory);
            }
            else
            {
                // A type derived from the collection base but not listed here is refused, just as
                // in the single-entity path.
                throw new InvalidOperationException(string.Format("This presentation adapter factory module does not support the type {0}", presenterType));
            }


            // The dispatcher must be assigned before SetInitialChildren. AddChild creates each
            // child inside GuiDispatcher.Invoke, so reversing these lines would dereference a null
            // dispatcher.
            result.GuiDispatcher = guiDispatcher;
            // The child ids are fetched for this collection's entity id and property name. Each id
            // goes through AddChild as an initial child. A repeated id in the list makes AddChild
            // throw InvalidOperationException, because the collection behaves as a set.
            result.SetInitialChildren(this.ManagedEntityRepository.GetChildrenFor(result.ManagedEntityId, result.PropertyOnParent));
            // The keep-alive token is attached last, after the children are in place, using the
            // loaded entity's id as in the single-entity path.
            result.KeepAliveToken = this.ManagedEntityRepository.GetForKeepAliveTokenFor(entity.ManagedId.Value);

            // The collection is returned through the base interface IInternalManagedEntityAdapter,
            // so callers see the same type from both paths.
            return result;
        }
    }
}
