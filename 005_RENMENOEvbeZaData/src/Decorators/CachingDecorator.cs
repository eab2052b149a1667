/*
 * Caching wrappers, each around another data access object with the same interface. Each one pulls
 * the full item list once in its constructor and then serves lookups and lists from an in-memory
 * dictionary. Writes go to the wrapped object first and only then into the dictionary, so a write
 * that throws leaves the cache unchanged. The shared base class holds the dictionary and the key
 * selector. Each subclass must assign that selector before its first RebuildCache call, because
 * every base method that takes an item calls it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.Decorators
{
    public class DataAccessCache<TData>
    {
        /// <summary>
        /// Maps each item's key, as returned by keyProvider, to the item. Keys are boxed and
        /// compared with object.Equals, so a lookup hits only when the argument has the same
        /// runtime type as the stored key; a boxed Guid matches a Guid key, but a boxed long never
        /// matches an int key.
        /// </summary>
        private Dictionary<object, TData> index;
        /// <summary>
        /// The subclass supplies this selector and can assign it but not read it. It stays null
        /// until assigned, so calling AddItem, SetItem, RemoveItem or RebuildCache before then
        /// throws.
        /// </summary>
        protected Func<TData, object> keyProvider { private get; set; }
        /// <summary>
        /// Each read copies the current keys into a new read-only list, so callers get a snapshot
        /// that later cache changes do not alter.
        /// </summary>
        protected IList<object> Index
        {
            get { return index.Keys.ToList().AsReadOnly(); }
        }

        /// <summary>
        /// Like Index, every access returns a fresh read-only snapshot, which the list methods hand
        /// out directly. Callers cannot add or remove cache entries through it, but for reference
        /// types the entries are the same instances the cache holds.
        /// </summary>
        protected IList<TData> Cache
        {
            get { return index.Values.ToList().AsReadOnly(); }
        }

        protected DataAccessCache()
        {
            index = new Dictionary<object, TData>();
        }

        /// <summary>
        /// Inserts only when the key is absent. If an item with the same key is already cached, the
        /// existing entry stays and the new one is ignored.
        /// </summary>
        protected void AddItem(TData item)
        {
            var key = keyProvider(item);
            if (index.ContainsKey(key) == false)
            {
                index.Add(key, item);
            }
        }

        /// <summary>
        /// Adds or replaces. A new key goes in through Add and the indexer then writes the same
        /// item again, while an existing key is overwritten, so the cache ends up holding the given
        /// instance either way.
        /// </summary>
        protected void SetItem(TData item)
        {
            var key = keyProvider(item);
            if (index.ContainsKey(key) == false)
            {
                index.Add(key, item);
            }

            index[key] = item;
        }

        /// <summary>
        /// A missing key returns default(TData), which is null for a reference type, instead of
        /// throwing.
        /// </summary>
        protected TData GetItem(object key)
        {
            if (index.ContainsKey(key))
            {
                return index[key];
            }
            else
            {
                return default(TData);
            }
        }

        /// <summary>
        /// The key is read from the item itself, so the argument must be a real item and not null.
        /// Removing a key that is not present does nothing.
        /// </summary>
        protected void RemoveItem(TData item)
        {
            var key = keyProvider(item);
            index.Remove(key);
        }

        /// <summary>
        /// Replaces the whole dictionary with one built from items. ToDictionary throws
        /// ArgumentException if two items yield the same key, and it also throws if the list is
        /// null.
        /// </summary>
        protected void RebuildCache(IList<TData> items)
        {
            index.Clear();
            index = items.ToDictionary(x => keyProvider(x));
        }
     
    }

    /// <summary>
    /// Keyed by RegionID and filled from the wrapped GetRegions at construction. Regions that reach
    /// the underlying store by other paths do not appear until a new instance is built.
    /// </summary>
    public class RegionDataCache : DataAccessCache<Region>, IRegionDataAccess
    {
        private IRegionDataAccess dataAccess;

        public RegionDataCache(IRegionDataAccess toDecorate)
        {
            dataAccess = toDecorate;

            // The selector must be set before RebuildCache, which calls it for every loaded item.
            keyProvider = (item) => item.RegionID;
            var items = dataAccess.GetRegions();
            RebuildCache(items);
        }

        #region IRegionDataAccess Members

        /// <summary>
        /// Write-only pass-through; nothing in the cache calls this factory.
        /// </summary>
        public Func<Region> FnGetNewRegion
        {
            set { dataAccess.FnGetNewRegion = value; }
        }

        public Region GetRegion(Guid id)
        {
            return GetItem(id);
        }

        /// <summary>
        /// The ID is read only after the wrapped add has run, so the cache key and the returned ID
        /// both reflect whatever that call left in the item.
        /// </summary>
        public Guid AddRegion(Region item)
        {
            dataAccess.AddRegion(item);
            AddItem(item);
            return item.RegionID;
        }

        /// <summary>
        /// Unlike AddItem, SetItem replaces an existing entry, so later reads return this instance.
        /// </summary>
        public Guid UpdateRegion(Region item)
        {
            dataAccess.UpdateRegion(item);
            SetItem(item);

            return item.RegionID;
        }

        public IList<Region> GetRegions()
        {
            return this.Cache;
        }

        #endregion
    }

    public class CountryDataCache : DataAccessCache<Country>, ICountryDataAccess
    {
        private ICountryDataAccess dataAccess;

        public CountryDataCache(ICountryDataAccess toDecorate)
        {
            dataAccess = toDecorate;

            keyProvider = (item) => item.CountryID;
            var items = dataAccess.GetCountries();
            RebuildCache(items);
        }

        #region ICountryDataAccess Members

        public Func<Country> FnGetNewCountry
        {
            set { dataAccess.FnGetNewCountry = value; }
        }

        public Country GetCountry(Guid id)
        {
            return GetItem(id);
        }

        public Guid AddCountry(Country item)
        {
            dataAccess.AddCountry(item);
            AddItem(item);
            return item.CountryID;
        }

        public Guid UpdateCountry(Country item)
        {
            dataAccess.UpdateCountry(item);
            SetItem(item);
            return item.CountryID;
        }

        public IList<Country> GetCountries()
        {
            return this.Cache;
        }

        /// <summary>
        /// Filters the cached snapshot by RegionID. A region with no countries yields an empty
        /// list, not null.
        /// </summary>
        public IList<Country> GetCountriesForRegion(Guid id)
        {
            return this.Cache.Where(item => item.RegionID == id).ToList();
        }

        #endregion
    }

    public class ModuleManufacturerCache : DataAccessCache<ModuleManufacturer>, IModuleManufacturerAccess
    {
        private IModuleManufacturerAccess dataAccess;

        public ModuleManufacturerCache(IModuleManufacturerAccess toDecorate)
        {
            dataAccess = toDecorate;

            keyProvider = (x) => x.ModuleManufacturerID;
            var items = dataAccess.GetModuleManufacturers();
            RebuildCache(items);
        }

        #region IModuleManufacturerAccess Members

        public Func<ModuleManufacturer> FnGetNewModuleManufacturer
        {
            set { dataAccess.FnGetNewModuleManufacturer = value; }
        }

        public ModuleManufacturer GetModuleManufacturer(Guid id)
        {
            return GetItem(id);
        }

        /// <summary>
        /// Lowers both sides before comparing, so a stored "Abc" matches a query of "ABC". With
        /// several matches the first in the snapshot wins; with none the result is null.
        /// </summary>
        public ModuleManufacturer GetManufacturerByName(string name)
        {
            return Cache.FirstOrDefault(x => x.Name.ToLower() == name.ToLower());
        }

        public Guid AddModuleManufacturer(ModuleManufacturer item)
        {
            dataAccess.AddModuleManufacturer(item);
            AddItem(item);
            return item.ModuleManufacturerID;
        }

        public Guid UpdateModuleManufacturer(ModuleManufacturer item)
        {
            dataAccess.UpdateModuleManufacturer(item);
            SetItem(item);
            return item.ModuleManufacturerID;
        }

        /// <summary>
        /// Deletes from the wrapped store first, then looks up the cached item by id and removes it
        /// under the key that item reports. The id is expected to be cached, because RemoveItem
        /// needs a real item to read the key from.
        /// </summary>
        public void DeleteModuleManufacturer(Guid id)
        {
            dataAccess.DeleteModuleManufacturer(id);
            RemoveItem(GetItem(id));
        }

        public IList<ModuleManufacturer> GetModuleManufacturers()
        {
            return this.Cache;
        }

        public int GetModuleManufacturersCount()
        {
            return this.Cache.Count;
        }

        #endregion

    }

    public class PowerGridCache : DataAccessCache<PowerGrid>, IPowerGridAccess
    {
        private IPowerGridAccess dataAccess;

        public PowerGridCache(IPowerGridAccess toDecorate)
        {
            dataAccess = toDecorate;

            keyProvider = (item) => item.GridID;
            var items = dataAccess.GetPowerGrids();
            RebuildCache(items);
        }

        #region IPowerGridAccess Members

        public Func<PowerGrid> FnGetNewPowerGrid
        {
            set { dataAccess.FnGetNewPowerGrid = value; }
        }

        /// <summary>
        /// The boxed int matches only if keyProvider yields int keys for GridID.
        /// </summary>
        public PowerGrid GetPowerGrid(int id)
        {
            return GetItem(id);
        }

        /// <summary>
        /// A linear scan that compares GridCode cast to int and returns the first match, or the
        /// default value when nothing matches.
        /// </summary>
        public PowerGrid GetPowerGridByGridCode(int gridCode)
        {
            return Cache.FirstOrDefault(item => (int)item.GridCode == gridCode);
        }

        public void AddPowerGrid(PowerGrid item)
        {
            dataAccess.AddPowerGrid(item);
            AddItem(item);
        }

        public void UpdatePowerGrid(PowerGrid item)
        {
            dataAccess.UpdatePowerGrid(item);
            SetItem(item);
        }

        public void DeletePowerGrid(int id)
        {
            dataAccess.DeletePowerGrid(id);
            RemoveItem(GetItem(id));
        }

        public IList<PowerGrid> GetPowerGrids()
        {
            return Cache;
        }

        #endregion
    }

    /// <summary>
    /// Keyed by ProfileID, with the same write-through order as the other wrappers.
    /// </summary>
    public class LoadProfileDataCache : DataAccessCache<LoadProfile>, ILoadProfileDataAccess
    {
        private ILoadProfileDataAccess dataAccess;

        #region ILoadProfileDataAccess Members

        public Func<LoadProfile> FnGetNewLoadProfile
        {
            set { dataAccess.FnGetNewLoadProfile = value; }
        }

        public LoadProfileDataCache(ILoadProfileDataAccess toDecorate)
        {
            dataAccess = toDecorate;

            keyProvider = (item) => item.ProfileID;
            var items = dataAccess.GetLoadProfiles();
            RebuildCache(items);
        }

        public LoadProfile GetLoadProfile(Guid id)
        {
            return GetItem(id);
        }

        public void AddLoadProfile(LoadProfile item)
        {
            dataAccess.AddLoadProfile(item);
            AddItem(item);
        }

        public void UpdateLoadProfile(LoadProfile item)
        {
            dataAccess.UpdateLoadProfile(item);
            SetItem(item);

        }

        public void DeleteLoadProfile(Guid id)
        {
            dataAccess.DeleteLoadProfile(id);
            RemoveItem(GetItem(id));
        }

        public IList<LoadProfile> GetLoadProfiles()
        {
            return this.Cache;
        }

        #endregion
    }

    /// <summary>
    /// Keyed by PictureID; the initial list comes from the wrapped GetAllPictureSets.
    /// </summary>
    public class PictureSetCache : DataAccessCache<PictureSet>, IPictureSetDataAccess
    {
        private IPictureSetDataAccess dataAccess;

        #region IPictureSetDataAccess Members

        public Func<PictureSet> FnGetNewPictureSet
        {
            set { dataAccess.FnGetNewPictureSet = value; }
        }

        public PictureSetCache(IPictureSetDataAccess toDecorate)
        {
            dataAccess = toDecorate;

            keyProvider = (item) => item.PictureID;
            var items = dataAccess.GetAllPictureSets();
            RebuildCache(items);
        }

        public PictureSet GetPictureSet(int id)
        {
            return GetItem(id);
        }

        public void AddPictureSet(PictureSet item)
        {
            dataAccess.AddPictureSet(item);
            AddItem(item);
        }

        public void UpdatePictureSet(PictureSet item)
        {
            dataAccess.UpdatePictureSet(item);
            SetItem(item);
        }

        public void DeletePictureSet(int id)
        {
            dataAccess.DeletePictureSet(id);
            RemoveItem(GetItem(id));
        }

        public IList<PictureSet> GetAllPictureSets()
        {
            return Cache;
        }

        #endregion
    }

    /// <summary>
    /// Keyed by ID. There is no delete, so entries leave this cache only when the dictionary is
    /// rebuilt, and only the constructor does that.
    /// </summary>
    public class InverterTypeCache : DataAccessCache<InverterType>, IInverterTypeDataAccess
    {
        private IInverterTypeDataAccess dataAccess;

        public InverterTypeCache(IInverterTypeDataAccess toDecorate)
        {
            dataAccess = toDecorate;

            keyProvider = (x) => x.ID;
            var items = dataAccess.GetInverterTypes();
            RebuildCache(items);
        }
        #region IInverterTypeDataAccess Members

        public Func<InverterType> FnGetNewInverterType
        {
            set { dataAccess.FnGetNewInverterType = value; }
        }

        public InverterType GetInverterType(int id)
        {
            return GetItem(id);
        }

        public void AddInverterType(InverterType item)
        {
            dataAccess.AddInverterType(item);
            AddItem(item);
        }

        public void UpdateInverterType(InverterType item)
        {
            dataAccess.UpdateInverterType(item);
            SetItem(item);
        }

        public IList<InverterType> GetInverterTypes()
        {
            return this.Cache;
        }

        #endregion
    }
}
