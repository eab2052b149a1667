/*
 * Gives each entity type a data access over one table of the database file, named after the entity
 * class. The base class opens the DataSetStore for the path and keeps the table name. The generic
 * layer adds lookup by key and filtered listing, and creates each entity from a factory function
 * or the default constructor. The concrete classes pass inserts, updates and deletes straight to
 * Store, and filter rows on column values for their special lookups. GlobalSettingsDataAccess also
 * packs the pending-updates list into one '|'-joined text column and unpacks it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.Domain.Utilities;

namespace EvbeZa.Data.MSAccess
{
    /// <summary>
    /// A data access on one table of the database file at a path.
    /// </summary>
    internal abstract class MSDataAccess
    {
        /// <summary>
        /// The store is opened here, so merely building an access opens the file at path;
        /// MSAccessFactory.Exists does this too.
        /// </summary>
        protected MSDataAccess(string path, string table)
        {
            Store = DataSetStore.Open(path);
            Table = table;
        }

        protected DataSetStore Store { get; private set; }

        protected string Table { get; private set; }

        /// <summary>
        /// MSAccessFactory.Exists answers with this value.
        /// </summary>
        public bool Exists
        {
            get { return Store.HasTable(Table); }
        }
    }

    /// <summary>
    /// New entities come from the factory that the repository sets, else from the constructor.
    /// </summary>
    internal abstract class MSDataAccess<T> : MSDataAccess where T : class, new()
    {
        /// <summary>
        /// For example, MSDataAccess&lt;Region&gt; works on table "Region", so the table name must
        /// match the class name exactly.
        /// </summary>
        protected MSDataAccess(string path) : base(path, typeof(T).Name)
        {
        }

        /// <summary>
        /// Subclasses can only set it; each concrete access exposes it as a write-only FnGetNew...
        /// property, and setting null goes back to the default constructor.
        /// </summary>
        protected Func<T> FnNew { private get; set; }

        /// <summary>
        /// Unlike All, no table name is passed here; only the key and New go to Store.Find.
        /// </summary>
        protected T Get(object key)
        {
            return Store.Find(key, New);
        }

        /// <summary>
        /// The row-to-entity lambda ignores its row and only calls New. A null where is passed on
        /// unchanged, and the Get...s methods rely on this to list the whole table.
        /// </summary>
        protected List<T> All(Func<DataRow, bool> where = null)
        {
            return Store.Select(Table, row => New(), where);
        }

        /// <summary>
        /// FnNew is called once per entity built; without it, the parameterless constructor
        /// required by the new() constraint is used.
        /// </summary>
        private T New()
        {
            return FnNew != null ? FnNew() : new T();
        }
    }

    internal class RegionDataAccess : MSDataAccess<Region>, IRegionDataAccess
    {
        public RegionDataAccess(string path) : base(path) { }

        public Func<Region> FnGetNewRegion { set { FnNew = value; } }

        public Region GetRegion(Guid id) { return Get(id); }

        /// <summary>
        /// Returns the ID the entity holds after Store.Insert, so the caller gets back whatever key
        /// the object carries.
        /// </summary>
        public Guid AddRegion(Region region) { Store.Insert(region); return region.RegionID; }

        public Guid UpdateRegion(Region region) { Store.Update(region); return region.RegionID; }

        public IList<Region> GetRegions() { return All(); }
    }

    internal class CountryDataAccess : MSDataAccess<Country>, ICountryDataAccess
    {
        public CountryDataAccess(string path) : base(path) { }

        public Func<Country> FnGetNewCountry { set { FnNew = value; } }

        public Country GetCountry(Guid id) { return Get(id); }

        public Guid AddCountry(Country country) { Store.Insert(country); return country.CountryID; }

        public Guid UpdateCountry(Country country) { Store.Update(country); return country.CountryID; }

        public IList<Country> GetCountries() { return All(); }

        /// <summary>
        /// object.Equals on the boxed cell matches only a Guid of equal value; a DBNull or string
        /// cell never equals regionID.
        /// </summary>
        public IList<Country> GetCountriesForRegion(Guid regionID) { return All(row => row["RegionID"].Equals(regionID)); }
    }

    internal class LocationDataAccess : MSDataAccess<Location>, ILocationDataAccess
    {
        public LocationDataAccess(string path) : base(path) { }

        public Func<Location> FnGetNewLocation { set { FnNew = value; } }

        public Location GetLocation(Guid locationID) { return Get(locationID); }

        /// <summary>
        /// Only locations of the product database (not user-defined) are found by their weather data.
        /// </summary>
        public Location GetLocationByRenmenoID(int renmenoId)
        {
            // Boxed Equals needs the same type: the cell must hold an Int32 equal to renmenoId,
            // and IsUserDefined the bool false. FirstOrDefault gives null when nothing matches and
            // the first row when several do.
            return All(row => row["WeatherDataID"].Equals(renmenoId) && row["IsUserDefined"].Equals(false)).FirstOrDefault();
        }

        public Location GetLocationByWeatherDataID(Guid guid)
        {
            // The same rule as above, keyed on the WeatherDataGuid column holding an equal Guid.
            return All(row => row["WeatherDataGuid"].Equals(guid) && row["IsUserDefined"].Equals(false)).FirstOrDefault();
        }

        public void AddLocation(Location location) { Store.Insert(location); }

        public void UpdateLocation(Location location) { Store.Update(location); }

        public void DeleteLocation(Guid locationID) { Store.Delete<Location>(locationID); }

        public IList<Location> GetLocations() { return All(); }

        /// <summary>
        /// Rows whose IsUserDefined cell is DBNull are not included.
        /// </summary>
        public IList<Location> GetUserLocations() { return All(row => row["IsUserDefined"].Equals(true)); }

        public IList<Location> GetLocationsForCountry(Guid countryID) { return All(row => row["CountryID"].Equals(countryID)); }
    }

    internal class InverterTypeDataAccess : MSDataAccess<InverterType>, IInverterTypeDataAccess
    {
        public InverterTypeDataAccess(string path) : base(path) { }

        public Func<InverterType> FnGetNewInverterType { set { FnNew = value; } }

        /// <summary>
        /// Inverter types, picture sets and power grids are keyed by int rather than Guid.
        /// </summary>
        public InverterType GetInverterType(int id) { return Get(id); }

        public void AddInverterType(InverterType inverter) { Store.Insert(inverter); }

        public void UpdateInverterType(InverterType inverter) { Store.Update(inverter); }

        public IList<InverterType> GetInverterTypes() { return All(); }
    }

    internal class LoadProfileDataAccess : MSDataAccess<LoadProfile>, ILoadProfileDataAccess
    {
        public LoadProfileDataAccess(string path) : base(path) { }

        public Func<LoadProfile> FnGetNewLoadProfile { set { FnNew = value; } }

        public LoadProfile GetLoadProfile(Guid profileId) { return Get(profileId); }

        public void AddLoadProfile(LoadProfile profile) { Store.Insert(profile); }

        public void UpdateLoadProfile(LoadProfile profile) { Store.Update(profile); }

        public void DeleteLoadProfile(Guid profileId) { Store.Delete<LoadProfile>(profileId); }

        public IList<LoadProfile> GetLoadProfiles() { return All(); }
    }

    internal class PictureSetDataAccess : MSDataAccess<PictureSet>, IPictureSetDataAccess
    {
        public PictureSetDataAccess(string path) : base(path) { }

        public Func<PictureSet> FnGetNewPictureSet { set { FnNew = value; } }

        public PictureSet GetPictureSet(int pictureId) { return Get(pictureId); }

        public void AddPictureSet(PictureSet pictureSet) { Store.Insert(pictureSet); }

        public void UpdatePictureSet(PictureSet pictureSet) { Store.Update(pictureSet); }

        public void DeletePictureSet(int pictureId) { Store.Delete<PictureSet>(pictureId); }

        public IList<PictureSet> GetAllPictureSets() { return All(); }
    }

    internal class PowerGridDataAccess : MSDataAccess<PowerGrid>, IPowerGridAccess
    {
        public PowerGridDataAccess(string path) : base(path) { }

        public Func<PowerGrid> FnGetNewPowerGrid { set { FnNew = value; } }

        public PowerGrid GetPowerGrid(int powerGridId) { return Get(powerGridId); }

        /// <summary>
        /// The ByteCode cell must hold an Int32 to match. A cell of another numeric type, such as a
        /// byte 3, does not equal gridCode 3.
        /// </summary>
        public PowerGrid GetPowerGridByGridCode(int gridCode) { return All(row => row["ByteCode"].Equals(gridCode)).FirstOrDefault(); }

        public void AddPowerGrid(PowerGrid powerGrid) { Store.Insert(powerGrid); }

        public void UpdatePowerGrid(PowerGrid powerGrid) { Store.Update(powerGrid); }

        public void DeletePowerGrid(int gridId) { Store.Delete<PowerGrid>(gridId); }

        public IList<PowerGrid> GetPowerGrids() { return All(); }
    }

    internal class ModuleManufacturerDataAccess : MSDataAccess<ModuleManufacturer>, IModuleManufacturerAccess
    {
        public ModuleManufacturerDataAccess(string path) : base(path) { }

        public Func<ModuleManufacturer> FnGetNewModuleManufacturer { set { FnNew = value; } }

        public ModuleManufacturer GetModuleManufacturer(Guid moduleManufacturerID) { return Get(moduleManufacturerID); }

        public ModuleManufacturer GetManufacturerByName(string manufacturerName)
        {
            // The 'as string' cast turns DBNull into null, so such a row matches only a null
            // manufacturerName. Otherwise names compare ordinally, ignoring case.
            return All(row => string.Equals(row["Name"] as string, manufacturerName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }

        public Guid AddModuleManufacturer(ModuleManufacturer manufacturer) { Store.Insert(manufacturer); return manufacturer.ModuleManufacturerID; }

        public Guid UpdateModuleManufacturer(ModuleManufacturer manufacturer) { Store.Update(manufacturer); return manufacturer.ModuleManufacturerID; }

        public void DeleteModuleManufacturer(Guid manufacturerId) { Store.Delete<ModuleManufacturer>(manufacturerId); }

        public IList<ModuleManufacturer> GetModuleManufacturers() { return All(); }

        /// <summary>
        /// Counts rows of the table through the store without building entities.
        /// </summary>
        public int GetModuleManufacturersCount() { return Store.Count(Table); }
    }

    /// <summary>
    /// The settings are the only row of their table; the pending updates are one text column.
    /// </summary>
    internal class GlobalSettingsDataAccess : MSDataAccess<GlobalSettings>, IGlobalSettingsDataAccess
    {
        /// <summary>
        /// The same column name is used to read the list on load and to create the column on save.
        /// </summary>
        private const string PendingUpdates = "PendingUpdates";

        public GlobalSettingsDataAccess(string path) : base(path) { }

        public void LoadGlobalSettings(GlobalSettings settings)
        {
            // The row handed back by Store.Load may be null. The column may also be absent from
            // the table, and both cases lead to an empty list.
            var row = Store.Load(settings);
            var pending = row != null && row.Table.Columns.Contains(PendingUpdates) ? row[PendingUpdates] as string : null;
            // An empty or missing text gives an empty list. Text "a|b" gives two entries, each
            // made by UpdateFileInformation.Parse; an exception from Parse is not caught here.
            settings.PendingUpdates = new NotifyingArrayList<UpdateFileInformation>(string.IsNullOrEmpty(pending)
                ? new List<UpdateFileInformation>() : pending.Split('|').Select(UpdateFileInformation.Parse).ToList());
        }

        public void SaveGlobalSettings(GlobalSettings settings)
        {
            // Store.Update gets a callback on the settings row. The callback adds the column when
            // the table lacks it, then writes the list into it.
            Store.Update(settings, row =>
            {
                if (!row.Table.Columns.Contains(PendingUpdates)) row.Table.Columns.Add(PendingUpdates);
                // A null list is written as "", which Load reads back as empty. Load splits on '|'
                // and parses each part, so a round trip needs ToString text that Parse accepts and
                // that contains no '|'.
                row[PendingUpdates] = settings.PendingUpdates == null ? "" : string.Join("|", settings.PendingUpdates.Select(x => x.ToString()));
            });
        }
    }
}
