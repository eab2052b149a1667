using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;

namespace RENMENO.EvbeZa.Domain.ProjectManager
{
    /// <summary>
    /// Allow access to different resource usually provided by Repositories to the calculator without the need to know the type of repsitories
    /// </summary>
    public interface ICalculationResourceProvider
    {
        PowerGrid GetPowerGrid(GridCode gridCode);
        WeatherData GetWeatherData(System.Guid dataId);
        WeatherData GetWeatherData(Location location);
        ConsumptionData GetConsumptionData(System.Guid guid);
        ConsumptionData GetConsumptionData(LoadProfile profile);
        GlobalSettings GetGlobalSettings();
        UserSettings GetUserSettings();
    }
}
