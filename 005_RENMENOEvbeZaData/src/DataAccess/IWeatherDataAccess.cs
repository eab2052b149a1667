using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IWeatherDataAccess : IDataAccess
  {
    Func<WeatherData> FnGetNew {set;}

    WeatherData GetWeatherData(Guid guid);

    void AddWeatherData(WeatherData data);

    /// <summary>
    /// Keyed by the weather data id, as GetWeatherData.
    /// </summary>
    bool WeatherDataExists(Guid guid);
  }
}
