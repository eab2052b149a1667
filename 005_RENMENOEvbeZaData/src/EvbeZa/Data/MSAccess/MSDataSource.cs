using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;

namespace EvbeZa.Data.MSAccess
{
    /// <summary>
    /// The product database at a path with all its data accesses and its global settings.
    /// </summary>
    public class MSDataSource : DataSource
    {
        private readonly string path;
        private GlobalSettings settings;

        public MSDataSource(string path)
        {
            this.path = path;
            CountryData = new CountryDataAccess(path);
            InverterData = new InverterTypeDataAccess(path);
            LoadProfileData = new LoadProfileDataAccess(path);
            LocationData = new LocationDataAccess(path);
            ManufacturerData = new ModuleManufacturerDataAccess(path);
            ModuleData = new ModuleTypeDataAccess(path);
            PowerGridData = new PowerGridDataAccess(path);
            RegionData = new RegionDataAccess(path);
        }

        /// <summary>
        /// The global settings stored in this database, read on first use.
        /// </summary>
        public GlobalSettings Settings
        {
            get
            {
                if (settings == null)
                {
                    settings = new GlobalSettings();
                    new GlobalSettingsDataAccess(path).LoadGlobalSettings(settings);
                }
                return settings;
            }
        }
    }

    /// <summary>
    /// A user-data file: module manufacturers, module types and locations.
    /// </summary>
    public class MSUserDataSource : DataSource
    {
        public MSUserDataSource(string path)
        {
            ManufacturerData = new ModuleManufacturerDataAccess(path);
            ModuleData = new ModuleTypeDataAccess(path);
            LocationData = new LocationDataAccess(path);
        }

        /// <summary>
        /// Writes an empty user-data file at the path (replacing one there) and opens it.
        /// </summary>
        public static MSUserDataSource Create(string path)
        {
            DataSetStore.Open(path).Create(typeof(ModuleManufacturer), typeof(ModuleType), typeof(Location));
            return new MSUserDataSource(path);
        }
    }
}
