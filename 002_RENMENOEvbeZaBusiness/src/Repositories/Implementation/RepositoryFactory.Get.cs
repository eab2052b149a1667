/*
 * Hands out one repository per requested interface type, built on first request and kept in the
 * repositories dictionary after that. Create maps each known interface to its concrete repository.
 * Some get a data access from dataAccessFactory, wrapped in a data layer cache. The settings
 * repositories are given their access directly, and the project, weather and consumption
 * repositories are given newly built accesses. Factory delegates come from managedEntityFactory or
 * from this class's own GetNew methods. Access fetches an access and runs an initializer on it
 * before the caller passes it on.
 */
using System;
using RENMENO.EvbeZa.Data.Binary;
using RENMENO.EvbeZa.Data.Binary.Implementation;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Data.DataAccess.Implementation;
using RENMENO.EvbeZa.Data.Decorators;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public partial class RepositoryFactory
    {
        public T Get<T>() where T : class
        {
            object repository;

            // A second call with the same T returns the stored instance; if Create throws, nothing
            // is stored and the next call tries again.
            if (!repositories.TryGetValue(typeof(T), out repository))
            {
                repository = Create(typeof(T));
                repositories[typeof(T)] = repository;
            }

            return (T)repository;
        }

        /// <summary>
        /// The database repositories read through the caches of the data layer; their accesses get
        /// the entity factory before the cache loads them.
        /// </summary>
        private object Create(Type type)
        {
            // The lambdas below capture f, so each access's factory delegate is a method group of
            // the entity factory, e.g. Country objects come from f.Get<Country>.
            var f = managedEntityFactory;

            if (type == typeof(ICountryRepository)) return new CountryRepository(this, new CountryDataCache(Access<ICountryDataAccess>(x => x.FnGetNewCountry = f.Get<Country>)));
            if (type == typeof(IInverterTypeRepository)) return new InverterTypeRepository(this, new InverterTypeCache(Access<IInverterTypeDataAccess>(x => x.FnGetNewInverterType = f.Get<InverterType>)));
            if (type == typeof(ILoadProfileRepository)) return new LoadProfileRepository(this, new LoadProfileDataCache(Access<ILoadProfileDataAccess>(x => x.FnGetNewLoadProfile = f.Get<LoadProfile>)));
            if (type == typeof(ILocationRepository)) return new LocationRepository(this, new LocationDataCache(Access<ILocationDataAccess>(x => x.FnGetNewLocation = f.Get<Location>)));
            if (type == typeof(IModuleManufacturerRepository)) return new ModuleManufacturerRepository(this, new ModuleManufacturerCache(Access<IModuleManufacturerAccess>(x => x.FnGetNewModuleManufacturer = f.Get<ModuleManufacturer>)));
            if (type == typeof(IModuleTypeRepository)) return new ModuleTypeRepository(this, new ModuleTypeCache(Access<IModuleTypeAccess>(x => x.FnGetNewModuleType = f.Get<ModuleType>)));
            if (type == typeof(IPictureSetRepository)) return new PictureSetRepository(this, new PictureSetCache(Access<IPictureSetDataAccess>(x => x.FnGetNewPictureSet = f.Get<PictureSet>)));
            if (type == typeof(IPowerGridRepository)) return new PowerGridRepository(this, new PowerGridCache(Access<IPowerGridAccess>(x => x.FnGetNewPowerGrid = f.Get<PowerGrid>)));
            if (type == typeof(IRegionRepository)) return new RegionRepository(this, new RegionDataCache(Access<IRegionDataAccess>(x => x.FnGetNewRegion = f.Get<Region>)));
            // Global settings read straight through the factory's access with no cache; user
            // settings get a new UserSettingsDataAccess instead of one from dataAccessFactory.
            if (type == typeof(IGlobalSettingsRepository)) return new GlobalSettingsRepository(this, dataAccessFactory.Get<IGlobalSettingsDataAccess>()) { FnGetNew = GetNewGlobalSettings };
            if (type == typeof(IUserSettingsRepository)) return new UserSettingsRepository(this, new UserSettingsDataAccess()) { FnGetNew = GetNewUserSettings, FnAttach = f.Attach };
            // These accesses bypass dataAccessFactory; Get's caching means each is built once per
            // factory.
            if (type == typeof(IProjectRepository)) return new ProjectRepository(this, new ProjectDataAccess { FnAttach = f.Attach });
            if (type == typeof(IWeatherDataRepository)) return new WeatherDataRepository(this, new WeatherDataBinaryAccess { FnGetNew = GetNewWeatherData });
            if (type == typeof(IConsumptionDataRepository)) return new ConsumptionDataRepository(this, new ConsumptionDataBinaryAccess { FnGetNew = GetNewConsumptionData });

            // Reached for every type without a branch above, including any other repository
            // interface.
            throw new NotSupportedException("No repository for " + type.FullName);
        }

        /// <summary>
        /// initialize runs on the access before it is returned, so its delegate properties are set
        /// before the caller passes it to a cache.
        /// </summary>
        private TAccess Access<TAccess>(Action<TAccess> initialize) where TAccess : IDataAccess
        {
            var access = dataAccessFactory.Get<TAccess>();
            initialize(access);
            return access;
        }
    }
}
