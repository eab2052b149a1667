/*
 * Calculation resource provider that hands calculations their inputs by delegating to repositories
 * and settings callbacks. Power grids, weather data and consumption data come from the injected
 * repositories. Global and user settings come from the supplied functions, which are invoked on
 * every request. Callers therefore get whatever those functions return at that moment, not a value
 * captured at construction.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Business
{
    class ResourceProvider : ICalculationResourceProvider
    {
        private IManagedEntityRepository repo;

        private IPowerGridRepository powerGridRepository;

        private IWeatherDataRepository weatherDataRepository;

        private IConsumptionDataRepository consumptionDataRepository;


        /// <summary>
        /// Invoked on each GetGlobalSettings call; the provider keeps no copy of the settings.
        /// </summary>
        private Func<Domain.Settings.GlobalSettings> fnGetGlobalSettings;

        private Func<Domain.Settings.UserSettings> fnGetUserSettings;


        public ResourceProvider(IManagedEntityRepository repo,
            IPowerGridRepository powerGridRepository, IWeatherDataRepository weatherDataRepository,
            IConsumptionDataRepository consumptionDataRepository,
            Func<Domain.Settings.GlobalSettings> fnGetGlobalSettings,
            Func<Domain.Settings.UserSettings> fnGetUserSettings
            )
        {
            this.repo = repo;
            this.powerGridRepository = powerGridRepository;
            this.weatherDataRepository = weatherDataRepository;
            this.consumptionDataRepository = consumptionDataRepository;
            this.fnGetGlobalSettings = fnGetGlobalSettings;
            this.fnGetUserSettings = fnGetUserSettings;
        }

        /// <summary>
        /// Fetches the full grid list and returns the first grid with a matching GridCode, or null
        /// when none matches.
        /// </summary>
        public Domain.ProjectEntities.PowerGrid GetPowerGrid(Contracts.Types.GridCode gridCode)
        {
            return powerGridRepository.GetPowerGrids().FirstOrDefault(x => x.GridCode == gridCode);
        }

        /// <summary>
        /// This overload and the one taking a Location, like the two GetConsumptionData overloads
        /// below, pass straight to a repository with no checks here.
        /// </summary>
        public Domain.ProjectEntities.WeatherData GetWeatherData(Guid locationId)
        {
            return weatherDataRepository.Get(locationId);
        }

        public Domain.ProjectEntities.WeatherData GetWeatherData(Domain.ProjectEntities.Location location)
        {
            return weatherDataRepository.Get(location);
        }

        public Domain.ProjectEntities.ConsumptionData GetConsumptionData(Guid guid)
        {
            return consumptionDataRepository.GetConsumptionData(guid);
        }

        public Domain.ProjectEntities.ConsumptionData GetConsumptionData(Domain.ProjectEntities.LoadProfile profile)
        {
            return consumptionDataRepository.GetConsumptionData(profile);
        }

        public Domain.Settings.GlobalSettings GetGlobalSettings()
        {
            return fnGetGlobalSettings();
        }

        public Domain.Settings.UserSettings GetUserSettings()
        {
            return fnGetUserSettings();
        }
    }
}
