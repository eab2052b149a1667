/*
 * Loads and saves a UserSettings object at a given file path, handing both directions to
 * ObjectXMLSerializer<UserSettings> and adding no checks or caching of its own.
 */
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Common;
using System.Xml.Serialization;

namespace RENMENO.EvbeZa.Data.DataAccess.Implementation
{
    public class UserSettingsDataAccess : IUserSettingsDataAccess
    {
        #region IUserSettingsDataAccess Members

        public UserSettings LoadUserSettings(string path)
        {
            return ObjectXMLSerializer<UserSettings>.Load(path);
        }

        public void SaveUserSettings(UserSettings userSettings, string path)
        {
            ObjectXMLSerializer<UserSettings>.Save(userSettings, path);
        }

        #endregion
    }
}
