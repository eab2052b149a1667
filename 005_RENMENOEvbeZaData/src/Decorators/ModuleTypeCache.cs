/*
 * Caches module types the same way as the other wrappers: keyed by ModuleTypeID, loaded once from
 * the wrapped object, with each write sent there before the cache is updated. Lookups by secondary
 * fields scan the cached snapshot. Search, material and technology queries bypass the cache and go
 * straight to the wrapped object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.SearchResults;
using RENMENO.EvbeZa.Data.DataAccess;

namespace RENMENO.EvbeZa.Data.Decorators
{
    public class ModuleTypeCache : DataAccessCache<ModuleType>, IModuleTypeAccess
    {
        private IModuleTypeAccess dataAccess;

        public ModuleTypeCache(IModuleTypeAccess toDecorate)
        {
            dataAccess = toDecorate;

            keyProvider = (x) => x.ModuleTypeID;
            var items = dataAccess.GetModuleTypes();
            RebuildCache(items);
        }
        #region IModuleTypeAccess Members

        public Func<ModuleType> FnGetNewModuleType
        {
            set { dataAccess.FnGetNewModuleType = value; }
        }

        public ModuleType GetModuleType(Guid id)
        {
            return GetItem(id);
        }

        /// <summary>
        /// Matches on ID rather than the cache key ModuleTypeID, so this is a linear scan that
        /// returns the first hit or null.
        /// </summary>
        public ModuleType GetModuleTypeByRenmenoId(int renmenoId)
        {
            return this.Cache.FirstOrDefault(x => x.ID == renmenoId);
        }

        /// <summary>
        /// Both fields must be exactly equal, so unlike the manufacturer name lookup this
        /// comparison is case-sensitive.
        /// </summary>
        public ModuleType GetModuleTypeByName(string name, string manufacturer)
        {
            return this.Cache.FirstOrDefault(x => x.Manufacturer == manufacturer && x.Name == name);
        }

        public Guid AddModuleType(ModuleType item)
        {
            dataAccess.AddModuleType(item);
            AddItem(item);
            return item.ModuleTypeID;
        }

        public Guid UpdateModuleType(ModuleType item)
        {
            dataAccess.UpdateModuleType(item);
            SetItem(item);
            return item.ModuleTypeID;
        }


        public void DeleteModuleType(Guid id)
        {
            dataAccess.DeleteModuleType(id);
            RemoveItem(GetItem(id));
        }

        /// <summary>
        /// After the wrapped store moves the types, the affected items are fetched again from the
        /// wrapped object by the new manufacturer id, not from the cache. Each one replaces its
        /// cached entry by key, so the cached copies match the store after the change.
        /// </summary>
        public void ReassignManufacturer(Guid formerManufacturerId, Guid newManufacturerId)
        {
            dataAccess.ReassignManufacturer(formerManufacturerId, newManufacturerId);

            var changedItems = dataAccess.GetModuleTypes(newManufacturerId);

            foreach (var item in changedItems)
            {
                SetItem(item);
            }
        }

        public IList<ModuleType> GetModuleTypes()
        {
            return this.Cache;
        }

        /// <summary>
        /// Filtered from the cache, so this overload never reaches the wrapped object.
        /// ReassignManufacturer calls the wrapped overload instead to get fresh data.
        /// </summary>
        public IList<ModuleType> GetModuleTypes(Guid manufacturerId)
        {
            var result = this.Cache.Where(x => x.ModuleManufacturerID == manufacturerId).ToList();

            return result;
        }

        public int GetModuleTypeCount()
        {
            return this.Cache.Count;
        }

        /// <summary>
        /// Not cached: every search is passed through as given.
        /// </summary>
        public IList<ModuleTypeSearchResult> SearchModule(string searchText, Guid moduleManufacturerId, string moduleMaterial, bool performanceIsChecked, int performanceMin, int PerformanceMax, bool onlyCurrentModules)
        {
            return this.dataAccess.SearchModule(searchText, moduleManufacturerId, moduleMaterial, performanceIsChecked, performanceMin, PerformanceMax, onlyCurrentModules);
        }

        public ICellTechnology GetMaterial(int materialId)
        {
            return this.dataAccess.GetMaterial(materialId);
        }

        public IList<ICellTechnology> GetTechnologies()
        {
            return this.dataAccess.GetTechnologies();
        }

        public Dictionary<int, string> GetMaterials()
        {
            return this.dataAccess.GetMaterials();
        }

        #endregion
    }
}
