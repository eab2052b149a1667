using System;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.Settings;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public class GlobalSettingsRepository : AbstractRepository<IGlobalSettingsDataAccess>, IGlobalSettingsRepository
    {
        /// <summary>
        /// Returns a new instance of <see cref="GlobalSettings"/>.
        /// </summary>
        /// <remarks>
        /// This method is an extension in order to allow for platform-specific initialization
        /// of the global settings object.
        /// </remarks>
        public Func<GlobalSettings> FnGetNew { get; set; }

        public GlobalSettingsRepository(IRepositoryFactory factory, IGlobalSettingsDataAccess dataAccess) : base(factory, dataAccess)
        {
        }

        /// <summary>
        /// FnGetNew must be assigned before this call. The data access fills the new instance in
        /// place, and that same instance is returned.
        /// </summary>
        public GlobalSettings LoadGlobalSettings()
        {
            var settings = FnGetNew();
            DataAccess.LoadGlobalSettings(settings);
            return settings;
        }

        /// <summary>
        /// Stores the given settings object as it is.
        /// </summary>
        public void SaveGlobalSettings(GlobalSettings settings)
        {
            DataAccess.SaveGlobalSettings(settings);
        }
    }
}
