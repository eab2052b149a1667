/*
 * Groups the project's data access interfaces behind one source, with a generic Get<TDataAccess>
 * that, unlike the factory, has no type constraint. ManufacturerData is the only property with a
 * setter. The source can also produce a backup, open for editing, copy from another source or be
 * deleted.
 */
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Data.DataAccess;

namespace EvbeZa.Data
{
  public interface IDataSource
  {
    ICountryDataAccess CountryData { get; }

    IInverterTypeDataAccess InverterData { get; }

    ILoadProfileDataAccess LoadProfileData { get; }

    ILocationDataAccess LocationData { get; }

    IModuleManufacturerAccess ManufacturerData { get; set; }

    IModuleTypeAccess ModuleData { get; }

    IPowerGridAccess PowerGridData { get; }

    IRegionDataAccess RegionData { get; }

    IWeatherDataAccess WeatherData { get; }

    TDataAccess Get<TDataAccess>();

    IDataSource GetBackup();

    IDataSource OpenForEditing();

    void SetFrom(IDataSource source);

    void Delete();
  }
}
