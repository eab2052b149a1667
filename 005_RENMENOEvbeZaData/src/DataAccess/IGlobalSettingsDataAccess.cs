/*
 * Declares loading and saving of global settings, where both calls take an existing GlobalSettings
 * instance and loading returns nothing.
 */
using RENMENO.EvbeZa.Domain.Settings;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IGlobalSettingsDataAccess : IDataAccess
  {
    void LoadGlobalSettings(GlobalSettings settings);

    void SaveGlobalSettings(GlobalSettings settings);
  }
}
