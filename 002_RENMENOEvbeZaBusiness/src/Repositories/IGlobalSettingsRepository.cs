using RENMENO.EvbeZa.Domain.Settings;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Enables access to the global settings for the app.
    /// </summary>
    public interface IGlobalSettingsRepository
    {
        /// <summary>
        /// Loads the global settings.
        /// </summary>
        /// <returns></returns>
        GlobalSettings LoadGlobalSettings();


        /// <summary>
        /// Saves the global settings.
        /// </summary>
        /// <param name="settings">The settings.</param>
        void SaveGlobalSettings(GlobalSettings settings);
    }
}
