using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.SearchResults;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Provides access to module types.
    /// </summary>
    public interface IModuleTypeRepository
    {
        ///<summary>
        /// Returns all module types in the repository
        /// </summary>
        IList<ModuleType> GetModuleTypes();

        /// <summary>
        /// Returns the list of module types for the given manufacturer in the repository
        /// </summary>
        /// <param name="manufacturerID">The manufacturer ID.</param>
        /// <returns></returns>
        IList<ModuleType> GetModuleTypes(Guid manufacturerID);

        /// <summary>
        /// Returns a list of all module types contained in the user manufacturers
        /// </summary>
        /// <returns></returns>
        IList<ModuleType> GetUserModules();


        /// <summary>
        /// Returns the Module type indices for the different module types in the repository.
        /// </summary>
        /// <returns></returns>
        HierarchicalModuleTypeIndex GetHierarchicalModuleTypeIndex();

        /// <summary>
        /// Gets the indices for module types corresponding to the given manufacturer.
        /// The index is a tuple item, where the first field is the renmeno id and the second field is the user id.
        /// </summary>
        /// <param name="manufacturerId"></param>
        /// <returns></returns>
        ModuleTypeIndex GetModuleTypeIndex(Guid manufacturerId);


        /// <summary>
        /// Returns the number of module types in the database
        /// </summary>
        /// <returns></returns>
        int GetModuleTypeCount();


        /// <summary>
        /// Fetches a module
        /// </summary>
        /// <param name="ModuleTypeID"></param>
        /// <returns></returns>
        ModuleType GetModuleType(Guid ModuleTypeID);


        /// <summary>
        /// Returns the module type with the given renmenoId, or null if no module type with the given id was found.
        /// </summary>
        /// <param name="renmenoModuleId"></param>
        /// <returns></returns>
        ModuleType GetModuleTypeByRenmenoId(int renmenoModuleId);

        /// <summary>
        /// Fetches a module type by its name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="manufacturer"></param>
        /// <returns></returns>
        ModuleType GetModuleTypeByName(string name, string manufacturer);

        /// <summary>
        /// Returns a valid name for a new module type ( i. e. the next free name) within a given manufacturer
        /// </summary>
        /// <param name="manufacturerId"></param>
        /// <returns></returns>
        string GetValidName(Guid manufacturerId, string name);

        /// <summary>
        /// Adds a new module type to the database.
        /// </summary>
        /// <param name="moduleType"></param>
        /// <returns>The GUID of the module type that was added.</returns>
        Guid StoreModuleType(ModuleType moduleType);

        /// <summary>
        /// Removes a module type from the database.
        /// </summary>
        /// <param name="id"></param>
        void DeleteModuleType(Guid id);

        /// <summary>
        /// Reassignes the modules to a new manufacturer and removes the former manufacturer from the
        /// list of user manufacturers.
        /// </summary>
        /// <param name="formerManufacturerId"></param>
        /// <param name="newManufacturerId"></param>
        void ReassignManufacturer(Guid formerManufacturerId, Guid newManufacturerId);


        /// <summary>
        /// Searches for modules by their name and/or calculated power
        /// </summary>
        /// <param name="searchText">The name of the module</param>
        /// <param name="performanceMin">The minimum performace of the module in %STC</param>
        /// <param name="PerformanceMax">The maximum performace of the module in %STC</param>
        /// <returns></returns>
        IList<ModuleTypeSearchResult> SearchModule(string searchText, Guid moduleManufacturerId, string moduleMaterial, bool performanceIsChecked, int performanceMin, int PerformanceMax, bool onlyCurrentModules);

        /// <summary>
        /// Retrieves a material from its id
        /// </summary>
        /// <param name="materialId"></param>
        /// <returns></returns>
        ICellTechnology GetMaterial(int materialId);

        /// <summary>
        /// Retrieves the dictionary of materials (first: Renmeno ID, second: material name)
        /// </summary>
        /// <returns></returns>
        Dictionary<int, string> GetMaterials();


        /// <summary>
        /// Returns the updated version of a module. Useful when a global module has changed in the database while the user has not yet synchronized.
        /// </summary>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        ModuleType GetUpdatedEntity(ModuleType moduleType);

        /// <summary>
        /// Updates the module in the database.
        /// </summary>
        /// <param name="moduleType"></param>
        void UpdateModuleType(ModuleType moduleType);

    }


}
