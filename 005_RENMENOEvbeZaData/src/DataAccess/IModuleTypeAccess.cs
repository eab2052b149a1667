/*
 * Declares module type storage: lookup by Guid, by an int Renmeno id or by name together with
 * manufacturer name, add and update returning a Guid, delete, ReassignManufacturer from one
 * manufacturer Guid to another, listing all or per manufacturer, and a count. SearchModule takes
 * search text, a manufacturer Guid, a material string, a performance range with its checked flag
 * and a current-only flag, and returns ModuleTypeSearchResult items. Materials come back as a
 * single ICellTechnology by Int32 id, as a technology list, or as an Int32-to-string dictionary.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.SearchResults;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IModuleTypeAccess : IDataAccess
  {
    Func<ModuleType> FnGetNewModuleType { set; }

    ModuleType GetModuleType(Guid ModuleTypeID);

    ModuleType GetModuleTypeByRenmenoId(int renmenoModuleId);

    ModuleType GetModuleTypeByName(string name, string manufacturer);

    Guid AddModuleType(ModuleType moduleType);

    Guid UpdateModuleType(ModuleType moduleType);

    void DeleteModuleType(Guid id);

    void ReassignManufacturer(Guid formerManufacturerId, Guid newManufacturerId);

    IList<ModuleType> GetModuleTypes();

    IList<ModuleType> GetModuleTypes(Guid manufacturerID);

    Int32 GetModuleTypeCount();

    IList<ModuleTypeSearchResult> SearchModule(string searchText, Guid moduleManufacturerId, string moduleMaterial,
                                                      bool performanceIsChecked, int performanceMin, int PerformanceMax,
                                                            bool onlyCurrentModules);

    ICellTechnology GetMaterial(Int32 materialId);

    IList<ICellTechnology> GetTechnologies();

    Dictionary<Int32, string> GetMaterials();
  }
}
