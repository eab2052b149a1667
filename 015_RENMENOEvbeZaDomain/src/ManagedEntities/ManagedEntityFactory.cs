/*
 * Creates and registers managed entities. Get builds an entity of the requested type, gives it the
 * next ManagedId, adds it to EntityRepository and then applies defaults through
 * NewEntityConfigurator. Attach numbers and registers an entity built elsewhere, configuring it
 * through EntityConfigurator. Both share one counter, so ids are unique within a factory instance.
 * EntityRepository has to be set before either method is called, since calling Add on a null
 * property throws.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public class ManagedEntityFactory : IManagedEntityFactory
    {
        public IManagedEntityRepository EntityRepository { private get; set; }
        public IEntityConfigurator NewEntityConfigurator { private get; set; }
        public IEntityConfigurator EntityConfigurator { private get; set; }
        /// <summary>
        /// An optional source of user settings for the defaults configurator; if it is unset, a new
        /// UserSettings is used.
        /// </summary>
        public Func<UserSettings> FnGetUserSettings { get; set; }

        public ManagedEntityFactory()
        {
            // A lambda is passed rather than a value, so FnGetUserSettings is read each time the
            // lambda runs and may be assigned after construction.
            NewEntityConfigurator = new EntityDefaultsConfigurator(this, () => this.GetUserSettings());
            EntityConfigurator = new EntityConfigurator(this);
        }

        private UserSettings GetUserSettings()
        {
            if (this.FnGetUserSettings != null)
            { return this.FnGetUserSettings(); }

            return new UserSettings();
        }

        /// <summary>
        /// Ids start at 1 and only increase. Only the increment is locked; repository adds and
        /// configuration run outside the lock.
        /// </summary>
        private long nextId = 1;
        private readonly object syncRoot = new object();

        public T Get<T>() where T : IManagedEntity
        {
            // The created object must implement both IManagedEntity and IInternalManagedEntity, or
            // the casts throw InvalidCastException.
            var entity = (IManagedEntity)this.Create<T>();

            lock (this.syncRoot)
            { 
                var internalEntity = (IInternalManagedEntity)entity;
                internalEntity.ManagedId = this.nextId++;
            }

            // Adding before configuring means the repository already holds the entity even if
            // Configure throws.
            this.EntityRepository.Add(entity);

            this.AfterCreationProcessing(entity);

            return (T)(object)entity;
        }

        private void AfterCreationProcessing(IManagedEntity managedEntity)
        {
            this.NewEntityConfigurator.Configure(managedEntity);
        }

        /// <summary>
        /// For entities built outside the factory. The id is taken under syncRoot as in Get, but
        /// unlike Get the entity is configured before it is added to the repository.
        /// </summary>
        public void Attach(IManagedEntity unattachedEntity)
        {
            // The same cast requirement applies, and a failure leaves the counter untouched
            // because the cast comes before the lock.
            var internalEntity = (IInternalManagedEntity)unattachedEntity;
            lock (this.syncRoot)
            {
                internalEntity.ManagedId = this.nextId++;
            }

            this.AfterAttachmentProcessing(unattachedEntity);

            this.EntityRepository.Add(unattachedEntity);
        }

        private void AfterAttachmentProcessing(IManagedEntity managedEntity)
        {
            this.EntityConfigurator.Configure(managedEntity);
        }

        /// <summary>
        /// Compares the exact type with Equals, so a subtype or an interface is not recognised and
        /// ends in the exception below, which names the type.
        /// </summary>
        private object Create<T>()
        {
            var entityType = typeof(T);

            if (entityType.Equals(typeof(Project)))
                return new Project();

            if (entityType.Equals(typeof(Subproject)))
                return new Subproject();

            if (entityType.Equals(typeof(Generator)))
                return new Generator();

            if (entityType.Equals(typeof(Subgenerator)))
                return new Subgenerator();

            if (entityType.Equals(typeof(Subinstallation)))
                return new Subinstallation();

            if (entityType.Equals(typeof(MPPTracker)))
                return new MPPTracker();

            if (entityType.Equals(typeof(Cable)))
                return new Cable();

            if (entityType.Equals(typeof(CableLosses)))
                return new CableLosses();

            if (entityType.Equals(typeof(CableStatistics)))
                return new CableStatistics();

            if (entityType.Equals(typeof(Region)))
                return new Region();

            if (entityType.Equals(typeof(Country)))
                    return new Country();

            if (entityType.Equals(typeof(Location)))
                return new Location();

            if (entityType.Equals(typeof(PowerGrid)))
                return new PowerGrid();

            if (entityType.Equals(typeof(ModuleManufacturer)))
                return new ModuleManufacturer();

            if (entityType.Equals(typeof(ModuleType)))
                return new ModuleType();

            if (entityType.Equals(typeof(InverterType)))
                return new InverterType();

            if (entityType.Equals(typeof(LoadProfile)))
                return new LoadProfile();

            if (entityType.Equals(typeof(WeatherData)))
                return new WeatherData();

            if (entityType.Equals(typeof(ConsumptionData)))
                return new ConsumptionData();

            if (entityType.Equals(typeof(GlobalSettings)))
                return new GlobalSettings();

            if (entityType.Equals(typeof(UserSettings)))
                return new UserSettings();

            throw new Exception(String.Format("Unsupported ManagedEntity requested: {0}", entityType.Name));
        }
    }
}
