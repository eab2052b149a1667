/*
 * Declares loading and saving of UserSettings at a caller-given path, alongside the IDataAccess
 * members.
 */
using RENMENO.EvbeZa.Domain.Settings;

namespace RENMENO.EvbeZa.Data.DataAccess
{
    public interface IUserSettingsDataAccess : IDataAccess
    {
        UserSettings LoadUserSettings(string path);
        void SaveUserSettings(UserSettings userSettings, string path);
    }
}
