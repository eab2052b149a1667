using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Provides access to the weather datas
    /// </summary>
    public interface IWeatherDataRepository
    {
        /// <summary>
        /// Returns weather data by guid; ExistsGuid can be checked before fetching.
        /// </summary>
        WeatherData Get(Guid id);
        /// <summary>
        /// Overload resolving weather data from a location.
        /// </summary>
        WeatherData Get(Location location);
        void StoreWeatherData(WeatherData weatherData);
        bool Exists(Guid id);
    }
}
