using RENMENO.EvbeZa.Domain.Settings;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Enables access to  user settings for the app.
    /// </summary>
    public interface IUserSettingsRepository
    {
        /// <summary>
        /// Loads the user settings.
        /// </summary>
        /// <returns></returns>
        UserSettings LoadUserSettings();


        /// <summary>
        /// Saves the user settings.
        /// </summary>
        /// <param name="userSettings">The settings.</param>
        void SaveUserSettings(UserSettings userSettings);

        /// <summary>
        /// Gets the result fields from database.
        /// </summary>
        IList<ResultFields> GetResultFields();
    }
}
