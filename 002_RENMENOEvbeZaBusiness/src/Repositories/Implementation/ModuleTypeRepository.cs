using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.SearchResults;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public class ModuleTypeRepository : AbstractRepository<IModuleTypeAccess>, IModuleTypeRepository
    {
        /// <summary>
        /// Cell technologies keyed by ID. The cache is filled once in the constructor, so
        /// GetMaterial does not see later changes in the store.
        /// </summary>
        private Dictionary<int, ICellTechnology> _materials = new Dictionary<int, ICellTechnology>();

        public ModuleTypeRepository(IRepositoryFactory factory, IModuleTypeAccess dataAccess) : base(factory, dataAccess)
        {
            // Loads the cache during construction, so the data access must already be usable here.
            InitializeMaterialCache();
        }

        private void InitializeMaterialCache()
        {
            _materials = DataAccess.GetTechnologies().ToDictionary(x => x.ID);
        }

        #region implementation of interface IModuleTypeRepository

        /// <summary>
        /// Retrieves all module types
        /// </summary>
        public IList<ModuleType> GetModuleTypes()
        {
            return DataAccess.GetModuleTypes();
        }

        public IList<ModuleType> GetModuleTypes(Guid moduleManufacturerID)
        {
            return DataAccess.GetModuleTypes(moduleManufacturerID);
        }

        public IList<ModuleType> GetUserModules()
        {
            // Loads every module type and then filters in memory.
            return DataAccess.GetModuleTypes().Where(x => x.IsUserDefined).ToList();
        }

        /// <summary>
        /// Gets the ModuleType by its internal ID and adds the required strategies and CellTechnology
        /// </summary>
        /// <param name="ModuleTypeID">the ID of the ModuleType</param>
        /// <returns>the ModuleType</returns>
        public ModuleType GetModuleType(Guid ModuleTypeID)
        {
            var moduleType = DataAccess.GetModuleType(ModuleTypeID);
            if (moduleType != null)
            {
                SetCellTechnology(moduleType);
            }
            return moduleType;
        }

        /// <summary>
        /// The cell technology is read from the data access, not from the cache. It is set before
        /// ChooseStrategies runs.
        /// </summary>
        private void SetCellTechnology(ModuleType moduleType)
        {
	        moduleType.CellTechnology = DataAccess.GetMaterial(moduleType.CellTechnologyID);
            moduleType.ChooseStrategies();
        }

        /// <summary>
        /// Gets the ModuleType by its RENMENO_ID
        /// </summary>
        /// <param name="renmenoModuleId">the RENMENO-ID of the ModuleType</param>
        /// <returns>the ModuleType</returns>
        public ModuleType GetModuleTypeByRenmenoId(int renmenoModuleId)
        {
            return DataAccess.GetModuleTypeByRenmenoId(renmenoModuleId);
        }
        
        /// <summary>
        /// Gets the ModuleType by its name and module manufacturer
        /// </summary>
        /// <param name="name">the ModuleTypes name to find</param>
        /// <param name="manufacturer">the Manufactueres name of the ModuleType</param>
        /// <returns>the ModuleType</returns>
        public ModuleType GetModuleTypeByName(string name, string manufacturer)
        {
            return DataAccess.GetModuleTypeByName(name, manufacturer);
        }

        /// <summary>
        /// Retrieves an index of the modules of the given manufacturer, ordered by name.
        /// </summary>
        /// <returns>Index of modules.</returns>
        public ModuleTypeIndex GetModuleTypeIndex(Guid manufacturerId)
        {
            return (from module in DataAccess.GetModuleTypes(manufacturerId)
				select ModuleTypeIndex.CreateItem(module)).OrderBy(item => item.Name).ToIndex();
        }

        /// <summary>
        /// Runs one module type query per manufacturer. Both levels are sorted by name.
        /// </summary>
        public HierarchicalModuleTypeIndex GetHierarchicalModuleTypeIndex()
        {
            return Factory.Get<IModuleManufacturerRepository>().GetModuleManufacturers()
				.Select(manufacturer =>
				{
					var item = HierarchicalModuleTypeIndex.CreateItem(manufacturer);
					item.Items = GetModuleTypeIndex(item.ID);
					return item;
				})
				.OrderBy(item => item.Name).ToIndex();
        }

        public IList<ModuleTypeSearchResult> SearchModule(string searchText, Guid moduleManufacturerId, string moduleMaterial, bool performanceIsChecked, int performanceMin, int PerformanceMax, bool onlyCurrentModules)
        {
            return DataAccess.SearchModule(searchText, moduleManufacturerId, moduleMaterial, performanceIsChecked, performanceMin, PerformanceMax, onlyCurrentModules);
        }

        /// <summary>
        /// Retrieves a Material or CellTechnology by its internal id
        /// </summary>
        /// <param name="materialId">the ID of the material</param>
        /// <returns>material or cell technology</returns>
        public ICellTechnology GetMaterial(int materialId)
        {
            return _materials[materialId];
        }

        /// <summary>
        /// Retrieves all Materials and Cell Technologies
        /// </summary>
        /// <returns>a dictionary with all Materials and Cell Technologies</returns>
        public Dictionary<int, string> GetMaterials()
        {
            return DataAccess.GetMaterials();
        }

        public int GetModuleTypeCount()
        {
            return DataAccess.GetModuleTypeCount();
        }

        /// <summary>
        /// Deletes a ModuleType by its ID
        /// </summary>
        /// <param name="id">ModuleTypeID</param>
        public void DeleteModuleType(Guid id)
        {
            DataAccess.DeleteModuleType(id);
        }

        public void ReassignManufacturer(Guid formerManufacturerId, Guid newManufacturerId)
        {
            DataAccess.ReassignManufacturer(formerManufacturerId, newManufacturerId);
        }

        /// <summary>
        /// Returns the name numbered by StringTools so it differs from the names of this
        /// manufacturer's existing modules.
        /// </summary>
        public string GetValidName(Guid manufacturerId, string name)
        {
            var existingModules = GetModuleTypes(manufacturerId).Select(x => x.Name).ToList();
            return StringTools.NumberSequentially(name, existingModules);
        }

        /// <summary>
        /// LastUpdate is stamped with local time before saving; GetUpdatedEntity compares against
        /// it. A null or empty ID gets a new Guid and is added.
        /// </summary>
        public Guid StoreModuleType(ModuleType moduleType)
        {
            moduleType.LastUpdate = DateTime.Now;
            if (GuidTools.IsNullOrEmpty(moduleType.ModuleTypeID))
            {
                moduleType.ModuleTypeID = Guid.NewGuid();
                return DataAccess.AddModuleType(moduleType);
            }
            return DataAccess.UpdateModuleType(moduleType);
        }

        /// <summary>
        /// The newer timestamp wins. The incoming module is stored if none is stored or the stored
        /// one is older. On equal timestamps the stored one is returned.
        /// </summary>
        public ModuleType GetUpdatedEntity(ModuleType moduleType)
        {
            var module = GetModuleType(moduleType.ModuleTypeID);
            if (module == null || module.LastUpdate < moduleType.LastUpdate)
            {
                UpdateModuleType(moduleType);
            }
            else
            {
                moduleType = module;
            }
            return moduleType;
        }

        /// <summary>
        /// Updates when the ID is stored, and adds otherwise.
        /// </summary>
        public void UpdateModuleType(ModuleType moduleType)
        {
            var module = GetModuleType(moduleType.ModuleTypeID);
            if (module != null)
            {
                DataAccess.UpdateModuleType(moduleType);
            }
            else
            {
                DataAccess.AddModuleType(moduleType);
            }
        }

        #endregion
    }
}
