using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IWeatherDataAccess : IDataAccess
  {
    Func<WeatherData> FnGetNewWeatherData {set;}

    Func<WeatherFrame> FnGetNewWeatherFrame {set;}

    Func<WeatherSource> FnGetNewWeatherSource {set;}

    WeatherData GetWeatherData(Guid guid);

    /// <summary>
    /// Highest numeric weather data ID now stored.
    /// </summary>
    Int32 GetWeatherDataMaxRenmenoId();

    void StoreWeatherData(WeatherData data);

    bool WeatherDataExists(Guid guid);
  }
}
