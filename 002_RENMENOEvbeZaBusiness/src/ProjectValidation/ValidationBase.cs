/*
 * Walks a loaded project and classifies each catalog entity it references (location, power grid,
 * PV module manufacturer and type, inverter type and load profile) by comparing it with the
 * matching repository record. CheckProject is the single entry point. It first builds
 * UsedModulesCache, then checks the location, every generator and subinstallation of every
 * subproject, the power grid and the load profile, in that order. Each check computes a
 * ValidationState and passes it to a Handle...State delegate supplied by a derived class, so this
 * class decides the state and the subclass decides how to react. Two checks fill in a missing GUID
 * on the project's own objects before testing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.ProjectValidation
{
    public abstract class ValidationBase
    {
        protected IRepositoryFactory Repositories { get; private set; }
        protected IManagedEntityFactory Factory { get; private set; }

        /// <summary>
        /// Each of these properties asks the factory again on every access; nothing is cached here.
        /// </summary>
        protected IRegionRepository RegionDb { get { return Repositories.Get<IRegionRepository>(); } }
        protected ICountryRepository CountryDb { get { return Repositories.Get<ICountryRepository>(); } }
        protected ILocationRepository LocationDb { get { return Repositories.Get<ILocationRepository>(); } }
        protected IPowerGridRepository PowerGridDb { get { return Repositories.Get<IPowerGridRepository>(); } }
        protected IWeatherDataRepository WeatherData { get { return Repositories.Get<IWeatherDataRepository>(); } }
        protected IModuleTypeRepository ModuleTypeDb { get { return Repositories.Get<IModuleTypeRepository>(); } }
        protected IModuleManufacturerRepository ManufacturerDb { get { return Repositories.Get<IModuleManufacturerRepository>(); } }
        protected IInverterTypeRepository InverterTypeDb { get { return Repositories.Get<IInverterTypeRepository>(); } }
        protected ILoadProfileRepository LoadProfileDb { get { return Repositories.Get<ILoadProfileRepository>(); } }
        protected IConsumptionDataRepository ConsumptionData { get { return Repositories.Get<IConsumptionDataRepository>(); } }

        /// <summary>
        /// Module types from the module type repository whose IDs appear on the project's
        /// generators, keyed by ModuleTypeID. Every CheckProject call rebuilds it, and only
        /// GetModuleTypeActualityState reads it.
        /// </summary>
        protected Dictionary<Guid, ModuleType> UsedModulesCache { get; private set; }

        /// <summary>
        /// Private getters mean derived classes can assign these hooks but only this class calls
        /// them. They are invoked without null checks, so each must be set before CheckProject
        /// runs.
        /// </summary>
        protected Action<Project, ValidationState> HandleLocationState { private get; set; }
        protected Action<Project, ValidationState> HandlePowerGridState { private get; set; }
        protected Action<Generator, ValidationState> HandleModuleTypeState { private get; set; }
        protected Action<Generator, ValidationState> HandleModuleManufacturerState { private get; set; }
        protected Action<Subinstallation, ValidationState> HandleInverterTypeState { private get; set; }
        protected Action<Project, ValidationState> HandleLoadProfileState { private get; set; }

        protected ValidationBase(IRepositoryFactory repositories, IManagedEntityFactory factory)
        {
            Repositories = repositories;
            Factory = factory;
        }

        protected void CheckProject(Project project)
        {
            // Must run first, because GetModuleTypeActualityState reads only this cache and never
            // queries the repository itself.
            BuildUsedModulesCache(project);

            // Location, power grid and load profile are optional and skipped when null.
            // Subprojects and their collections are enumerated directly, so they must not be null.
            if (project.Location != null) CheckProjectLocation(project);

            foreach (var subProject in project.Subprojects)
            {
                subProject.Generators.Iter(x => CheckGenerator(x));

                subProject.Subinstallations.Iter(x => CheckInverterType(x));
            }

            if (project.PowerGrid != null) CheckProjectPowerGrid(project);

            if (project.LoadProfile != null) CheckProjectLoadProfile(project);
        }

        private void BuildUsedModulesCache(Project project)
        {
            // Generators without a PvModule contribute no ID.
            var usedModuleIds = project.Subprojects.SelectMany(x => x.Generators).Where(x => x.PvModule != null).Select(x => x.PvModule.ModuleTypeID);

            // ToDictionary throws if the repository returns two module types with the same
            // ModuleTypeID.
            UsedModulesCache = ModuleTypeDb.GetModuleTypes().Where(x => usedModuleIds.Contains(x.ModuleTypeID)).ToDictionary(x => x.ModuleTypeID);
        }

        private void CheckProjectLocation(Project project)
        {
            // May write a GUID into project.Location, so the project object is changed in place.
            AddWeatherDataGuidFromAvailableData(project.Location);

            // Three outcomes: no weather data for the GUID gives IncompleteData, a location with
            // an ID is compared by timestamp, and a location with weather data but no ID gives
            // ObsoleteEntity.
            if (!WeatherData.Exists(project.Location.WeatherDataGuid))
            {
                HandleLocationState(project, ValidationState.IncompleteData);
            }
            else if (!project.Location.LocationID.IsEmpty())
            {
                HandleLocationState(project, GetLocationActualityState(project.Location));
            }
            else
            {
                HandleLocationState(project, ValidationState.ObsoleteEntity);
            }
        }

        private void AddWeatherDataGuidFromAvailableData(Location location)
        {
            // Acts only when the GUID is empty and a numeric WeatherDataID is present. The GUID is
            // copied from the repository location found by that number and stays empty if none is
            // found.
            if (location.WeatherDataGuid.IsEmpty() && location.WeatherDataID != 0)
            {
                var locationById = LocationDb.GetLocationByRenmenoID(location.WeatherDataID);

                if (locationById != null)
                {
                    location.WeatherDataGuid = locationById.WeatherDataGuid;
                }
            }
        }

        private ValidationState GetLocationActualityState(Location location)
        {
            var dbLocation = LocationDb.GetLocation(location.LocationID);

            // Timestamp rule shared by the location, power grid, module type and load profile
            // checks. A missing or ID-less record, or one older than the project's copy, means the
            // database is behind (OutdatedDatabase); a newer record means the project is behind
            // (OutdatedEntity); equal stamps give ValidEntity. Example: a project stamp later than
            // the database stamp gives OutdatedDatabase.
            if (dbLocation == null || dbLocation.LocationID.IsEmpty() || dbLocation.LastUpdate < location.LastUpdate)
            {
                return ValidationState.OutdatedDatabase;
            }

            if (dbLocation.LastUpdate > location.LastUpdate)
            {
                return ValidationState.OutdatedEntity;
            }

            return ValidationState.ValidEntity;
        }

        private void CheckProjectPowerGrid(Project project)
        {
            // GridID 0 with a non-zero StringVoltage is reported as ObsoleteEntity; when both are
            // 0, no handler is called.
            if (project.PowerGrid.GridID != 0) HandlePowerGridState(project, GetPowerGridActualityState(project.PowerGrid));
            else if (project.PowerGrid.StringVoltage != 0) HandlePowerGridState(project, ValidationState.ObsoleteEntity);
        }

        private ValidationState GetPowerGridActualityState(PowerGrid powerGrid)
        {
            var dbPowerGrid = PowerGridDb.GetPowerGrid(powerGrid.GridID);

            if (dbPowerGrid == null || dbPowerGrid.GridID == 0 || dbPowerGrid.LastUpdate < powerGrid.LastUpdate) return ValidationState.OutdatedDatabase;
            if (dbPowerGrid.LastUpdate > powerGrid.LastUpdate) return ValidationState.OutdatedEntity;

            return ValidationState.ValidEntity;
        }

        private void CheckGenerator(Generator generator)
        {
            // Generators without a PV module skip both checks.
            if (generator.PvModule != null)
            {
                CheckModuleManufacturer(generator);
                CheckModuleType(generator);
            }
        }

        private void CheckModuleManufacturer(Generator generator)
        {
            // A missing manufacturer or an empty manufacturer ID yields IncompleteData.
            if (generator.PvManufacturer != null && !generator.PvManufacturer.ModuleManufacturerID.IsEmpty())
            {
                HandleModuleManufacturerState(generator, GetModuleManufacturerActualityState(generator));
            }
            else
            {
                HandleModuleManufacturerState(generator, ValidationState.IncompleteData);
            }
        }

        private ValidationState GetModuleManufacturerActualityState(Generator generator)
        {
            var dbModuleManufacturer = ManufacturerDb.GetModuleManufacturer(generator.PvManufacturer.ModuleManufacturerID);

            // A record found by ID is ValidEntity without any timestamp comparison. The
            // manufacturer is looked up by name only when the ID lookup fails.
            if (dbModuleManufacturer == null || dbModuleManufacturer.ModuleManufacturerID.IsEmpty())
            {
                dbModuleManufacturer = ManufacturerDb.GetManufacturerByName(generator.PvManufacturer.Name);

                // Name-match outcomes: no match gives OutdatedDatabase. A project entry that is
                // not user-defined against a user-defined database entry gives OutdatedDatabase. A
                // user-defined project entry gives OutdatedEntity whatever the database entry is.
                // When neither is user-defined, the code falls through to ValidEntity.
                if (dbModuleManufacturer == null) return ValidationState.OutdatedDatabase;
                if (!generator.PvManufacturer.IsUserDefined && dbModuleManufacturer.IsUserDefined) return ValidationState.OutdatedDatabase;
                if (generator.PvManufacturer.IsUserDefined && !dbModuleManufacturer.IsUserDefined) return ValidationState.OutdatedEntity;
                if (generator.PvManufacturer.IsUserDefined && dbModuleManufacturer.IsUserDefined) return ValidationState.OutdatedEntity;
            }

            return ValidationState.ValidEntity;
        }

        private void CheckModuleType(Generator generator)
        {
            // Order of tests: a ModuleTypeID is checked against the cache; otherwise a numeric ID
            // strictly between 0 and 100000 gives ObsoleteEntity; anything else gives
            // IncompleteData. Example: ID 5 gives ObsoleteEntity, while ID 0 or 100000 gives
            // IncompleteData.
            if (!generator.PvModule.ModuleTypeID.IsEmpty()) HandleModuleTypeState(generator, GetModuleTypeActualityState(generator.PvModule));
            else if (generator.PvModule.ID > 0 && generator.PvModule.ID < 100000) HandleModuleTypeState(generator, ValidationState.ObsoleteEntity);
            else HandleModuleTypeState(generator, ValidationState.IncompleteData);
        }

        private ValidationState GetModuleTypeActualityState(ModuleType moduleType)
        {
            ModuleType dbModuleType = null;

            // A module type absent from the cache leaves dbModuleType null, which the next test
            // reports as OutdatedDatabase.
            if (UsedModulesCache.ContainsKey(moduleType.ModuleTypeID))
            {
                dbModuleType = UsedModulesCache[moduleType.ModuleTypeID];
            }

            if (dbModuleType == null || dbModuleType.ModuleTypeID.IsEmpty() || dbModuleType.LastUpdate < moduleType.LastUpdate)
            {
                return ValidationState.OutdatedDatabase;
            }

            if (dbModuleType.LastUpdate > moduleType.LastUpdate)
            {
                return ValidationState.OutdatedEntity;
            }

            return ValidationState.ValidEntity;
        }

        private void CheckInverterType(Subinstallation subinstallation)
        {
            // A subinstallation without an inverter gives IncompleteData; an inverter with ID 0 is
            // not reported at all.
            if (subinstallation.Inverter == null)
            {
                HandleInverterTypeState(subinstallation, ValidationState.IncompleteData);
            }
            else if (subinstallation.Inverter.ID != 0)
            {
                HandleInverterTypeState(subinstallation, GetInverterTypeActualityState(subinstallation.Inverter));
            }
        }

        private ValidationState GetInverterTypeActualityState(InverterType inverterType)
        {
            var dbInverterType = InverterTypeDb.GetInverterType(inverterType.ID);

            // && binds tighter than ||, so this reads: no record, or a record with ID 0 whose data
            // is incomplete. IsDataComplete returns false for every inverter, so a record with ID
            // 0 always gives IncompleteData.
            if (dbInverterType == null || dbInverterType.ID == 0 && !IsDataComplete(inverterType))
            {
                return ValidationState.IncompleteData;
            }

            // Past the first test, an older database stamp gives OutdatedDatabase and a newer one
            // gives OutdatedEntity.
            if (dbInverterType == null || dbInverterType.LastUpdate < inverterType.LastUpdate)
            {
                return ValidationState.OutdatedDatabase;
            }

            if (dbInverterType.LastUpdate > inverterType.LastUpdate)
            {
                return ValidationState.OutdatedEntity;
            }

            return ValidationState.ValidEntity;
        }

        private bool IsDataComplete(InverterType inverter)
        {
            return false;
        }

        private void CheckProjectLoadProfile(Project project)
        {
            // May write a GUID into project.LoadProfile before it is tested.
            AddConsumptionGuidFromAvailableData(project.LoadProfile);

            // Unlike the location check, a profile that has consumption data but an empty
            // ProfileID leads to no handler call.
            if (!ConsumptionData.ConsumptionDataExists(project.LoadProfile.ConsumptionDataGuid))
            {
                HandleLoadProfileState(project, ValidationState.IncompleteData);
            }
            else if (!project.LoadProfile.ProfileID.IsEmpty())
            {
                HandleLoadProfileState(project, GetLoadProfileActualityState(project.LoadProfile));
            }
        }

        private void AddConsumptionGuidFromAvailableData(LoadProfile profile)
        {
            if (profile.ConsumptionDataGuid.IsEmpty() && profile.ConsumptionDataID != 0)
            {
                // Scans every load profile and takes the first one with the same
                // ConsumptionDataID; the GUID stays empty when none matches.
                var profileByID = LoadProfileDb.GetLoadProfiles().FirstOrDefault(x => x.ConsumptionDataID == profile.ConsumptionDataID);

                if (profileByID != null)
                {
                    profile.ConsumptionDataGuid = profileByID.ConsumptionDataGuid;
                }
            }
        }

        private ValidationState GetLoadProfileActualityState(LoadProfile loadProfile)
        {
            // Same timestamp rule as GetLocationActualityState.
            var dbLoadProfile = LoadProfileDb.GetLoadProfile(loadProfile.ProfileID);

            if (dbLoadProfile == null || dbLoadProfile.ProfileID.IsEmpty() || dbLoadProfile.LastUpdate < loadProfile.LastUpdate)
            {
                return ValidationState.OutdatedDatabase;
            }

            if (dbLoadProfile.LastUpdate > loadProfile.LastUpdate)
            {
                return ValidationState.OutdatedEntity;
            }

            return ValidationState.ValidEntity;
        }
    }
}
