using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
    /// <summary>
    /// Unlike the other contracts, this does not extend IDataAccess.
    /// </summary>
    public interface IWeatherDataAccess
    {
        /// <summary>
        /// Sets the function used to create new weather data.
        /// </summary>
        Func<WeatherData> FnGetNew { set; }

        WeatherData GetWeatherData(Guid dataId);
        void AddWeatherData(WeatherData data);
        /// <summary>
        /// Keyed by location id, unlike GetWeatherData, which takes a data id.
        /// </summary>
        bool WeatherDataExists(Guid locationId);
    }
}
