/*
 * Factory part that keeps a cache of repositories keyed by interface type and reports whether a
 * repository can be provided. Exists returns true for a cached repository and otherwise asks the
 * data access factory about the matching data access interface. ClearCache empties the cache, then
 * calls Get for each of the nine repository types whose data source exists. The private helpers
 * obtain weather data, consumption data, and global and user settings from the managed entity
 * factory.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public partial class RepositoryFactory : IRepositoryFactory
    {
        /// <summary>
        /// Source of the managed entities returned by the GetNew helpers below.
        /// </summary>
        private IManagedEntityFactory managedEntityFactory;

        /// <summary>
        /// Queried by Exists to learn whether the data source behind a repository type is
        /// available.
        /// </summary>
        private IDataAccessFactory dataAccessFactory;

        /// <summary>
        /// Repository instances keyed by repository interface type. A present key makes Exists
        /// return true without asking the data access factory.
        /// </summary>
        private Dictionary<Type, object> repositories = new Dictionary<Type, object>();

        public RepositoryFactory(IManagedEntityFactory managedEntityFactory, IDataAccessFactory dataAccessFactory)
        {
            this.managedEntityFactory = managedEntityFactory;
            this.dataAccessFactory = dataAccessFactory;
        }

        /// <summary>
        /// Meant to run after the cache is cleared, so each Exists call falls back to the data
        /// access check. Get is called for every available type, and its return value is discarded.
        /// </summary>
        private void RebuildCache()
        {
            if (Exists<ICountryRepository>()) Get<ICountryRepository>();
            if (Exists<IInverterTypeRepository>()) Get<IInverterTypeRepository>();
            if (Exists<ILoadProfileRepository>()) Get<ILoadProfileRepository>();
            if (Exists<ILocationRepository>()) Get<ILocationRepository>();
            if (Exists<IModuleManufacturerRepository>()) Get<IModuleManufacturerRepository>();
            if (Exists<IModuleTypeRepository>()) Get<IModuleTypeRepository>();
            if (Exists<IPictureSetRepository>()) Get<IPictureSetRepository>();
            if (Exists<IPowerGridRepository>()) Get<IPowerGridRepository>();
            if (Exists<IRegionRepository>()) Get<IRegionRepository>();
        }

        private WeatherData GetNewWeatherData()
        {
            return this.managedEntityFactory.Get<WeatherData>();
        }

        private ConsumptionData GetNewConsumptionData()
        {
            return this.managedEntityFactory.Get<ConsumptionData>();
        }

        private RENMENO.EvbeZa.Domain.Settings.GlobalSettings GetNewGlobalSettings()
        {
            return this.managedEntityFactory.Get<RENMENO.EvbeZa.Domain.Settings.GlobalSettings>();
        }

        private RENMENO.EvbeZa.Domain.Settings.UserSettings GetNewUserSettings()
        {
            return this.managedEntityFactory.Get<RENMENO.EvbeZa.Domain.Settings.UserSettings>();
        }

        /// <summary>
        /// Each repository interface maps to one data access interface, for example
        /// ILocationRepository to ILocationDataAccess. A type that is neither listed here nor
        /// cached gives false.
        /// </summary>
        public bool Exists<T>()
        {
            bool exists = false;
            // if the repository is not cached we have to check if the related data source is available
            // and call the repository accordingly 
            if (!repositories.ContainsKey(typeof(T)))
            {
                if (typeof(T).Equals(typeof(ICountryRepository)))
                {
                    exists = dataAccessFactory.Exists<ICountryDataAccess>();
                }
                if (typeof(T).Equals(typeof(IInverterTypeRepository)))
                {
                    exists = dataAccessFactory.Exists<IInverterTypeDataAccess>();
                }
                if (typeof(T).Equals(typeof(ILoadProfileRepository)))
                {
                    exists = dataAccessFactory.Exists<ILoadProfileDataAccess>();
                }
                if (typeof(T).Equals(typeof(ILocationRepository)))
                {
                    exists = dataAccessFactory.Exists<ILocationDataAccess>();
                }
                if (typeof(T).Equals(typeof(IModuleManufacturerRepository)))
                {
                    exists = dataAccessFactory.Exists<IModuleManufacturerAccess>();
                }
                if (typeof(T).Equals(typeof(IModuleTypeRepository)))
                {
                    exists = dataAccessFactory.Exists<IModuleTypeAccess>();
                }
                if (typeof(T).Equals(typeof(IPictureSetRepository)))
                {
                    exists = dataAccessFactory.Exists<IPictureSetDataAccess>();
                }
                if (typeof(T).Equals(typeof(IPowerGridRepository)))
                {
                    exists = dataAccessFactory.Exists<IPowerGridAccess>();
                }
                if (typeof(T).Equals(typeof(IRegionRepository)))
                {
                    exists = dataAccessFactory.Exists<IRegionDataAccess>();
                }
            }
            else
            {
                exists = true;
            }
            return exists;
        }

        /// <summary>
        /// Clearing first means RebuildCache sees an empty cache, so availability is judged against
        /// the current data sources rather than against earlier cached entries.
        /// </summary>
        public void ClearCache()
        {
            this.repositories.Clear();
            this.RebuildCache();
        }
    }
}
