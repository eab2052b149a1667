/*
 * Reads, stores and checks weather data records by GUID through the weather data access object.
 */
using System;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public class WeatherDataRepository : AbstractRepository<IWeatherDataAccess>, IWeatherDataRepository
    {
        public WeatherDataRepository(IRepositoryFactory factory, IWeatherDataAccess dataAccess)
            : base(factory, dataAccess)
        {
        }

        public WeatherData Get(Guid id)
        {
            return DataAccess.GetWeatherData(id);
        }

        public WeatherData Get(Location location)
        {
            return Get(location.WeatherDataGuid);
        }

        public void StoreWeatherData(WeatherData weatherData)
        {
            // Any ID already on the record is replaced by a new GUID before it is added.
            weatherData.ID = Guid.NewGuid();
            DataAccess.AddWeatherData(weatherData);
        }

        public bool Exists(Guid id)
        {
            // Guid.Empty is answered false without a data access call, so when this repository
            // serves ValidationBase, a location still lacking a weather GUID is reported as
            // IncompleteData.
            if (id == Guid.Empty) return false;

            return DataAccess.WeatherDataExists(id);
        }
    }
}
