/*
 * Reads and writes module types in the ModuleType table and reads cell technologies from the
 * Material table of the same store. Lookups and the search filter rows by column values through
 * the inherited All. ReassignManufacturer instead edits matching rows in place through
 * Store.Change. SearchModule loads the material names first and uses them both to filter by
 * material name and to label each result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.SearchResults;

namespace EvbeZa.Data.MSAccess
{
    /// <summary>
    /// Module types (table ModuleType) and the cell technologies they name by CellTechnologyID
    /// (table Material: ID, Name, CalculationModell, K0, K1, K2).
    /// </summary>
    internal class ModuleTypeDataAccess : MSDataAccess<ModuleType>, IModuleTypeAccess
    {
        /// <summary>
        /// The table name for cell technologies, used only by Technologies.
        /// </summary>
        private const string Material = "Material";

        public ModuleTypeDataAccess(string path) : base(path) { }

        public Func<ModuleType> FnGetNewModuleType { set { FnNew = value; } }

        public ModuleType GetModuleType(Guid ModuleTypeID) { return Get(ModuleTypeID); }

        /// <summary>
        /// Matches the int column "ID", not the ModuleTypeID key.
        /// </summary>
        public ModuleType GetModuleTypeByRenmenoId(int renmenoModuleId) { return All(row => row["ID"].Equals(renmenoModuleId)).FirstOrDefault(); }

        public ModuleType GetModuleTypeByName(string name, string manufacturer)
        {
            // The static object.Equals treats two nulls as equal, so a null name matches rows
            // whose Name is DBNull. Otherwise the comparison is case-sensitive.
            return All(row => Equals(row["Name"] as string, name) && Equals(row["Manufacturer"] as string, manufacturer)).FirstOrDefault();
        }

        public Guid AddModuleType(ModuleType moduleType) { Store.Insert(moduleType); return moduleType.ModuleTypeID; }

        public Guid UpdateModuleType(ModuleType moduleType) { Store.Update(moduleType); return moduleType.ModuleTypeID; }

        public void DeleteModuleType(Guid id) { Store.Delete<ModuleType>(id); }

        /// <summary>
        /// The module types also take the name of the new manufacturer when it is stored.
        /// </summary>
        public void ReassignManufacturer(Guid formerManufacturerId, Guid newManufacturerId)
        {
            // When the new manufacturer is not found, rows still get its ID but keep their former
            // Manufacturer text.
            var manufacturer = Store.Find(newManufacturerId, () => new ModuleManufacturer());
            // Store.Change runs the second lambda on every row the first one accepts; only the
            // ModuleManufacturerID column is matched.
            Store.Change(Table, row => row["ModuleManufacturerID"].Equals(formerManufacturerId), row =>
            {
                row["ModuleManufacturerID"] = newManufacturerId;
                if (manufacturer != null) row["Manufacturer"] = manufacturer.Name;
            });
        }

        public IList<ModuleType> GetModuleTypes() { return All(); }

        public IList<ModuleType> GetModuleTypes(Guid manufacturerID) { return All(row => row["ModuleManufacturerID"].Equals(manufacturerID)); }

        public int GetModuleTypeCount() { return Store.Count(Table); }

        /// <summary>
        /// Text is looked for in the module and manufacturer name (ignoring case); an empty text,
        /// Guid.Empty and an empty material name do not filter. Sorted by manufacturer and name.
        /// </summary>
        public IList<ModuleTypeSearchResult> SearchModule(string searchText, Guid moduleManufacturerId, string moduleMaterial,
            bool performanceIsChecked, int performanceMin, int PerformanceMax, bool onlyCurrentModules)
        {
            // The materials are read once per search. ToDictionary throws on two materials with
            // the same ID.
            var materials = GetMaterials();
            // A null text becomes "". IndexOf("") returns 0, so an empty or whitespace-only text
            // matches every row.
            var text = (searchText ?? string.Empty).Trim();
            Func<object, bool> hasText = x => (x as string ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
            // A material name passes a row when any material of that name has the row's
            // CellTechnologyID. With the performance filter on, PModMPP must hold a double (any
            // other cell type throws on the cast), and the bounds are inclusive: min 100, max 300
            // keeps 100 and 300. A result's MaterialName is null when its ID is not among the
            // materials.
            return All(row => (hasText(row["Name"]) || hasText(row["Manufacturer"]))
                    && (moduleManufacturerId == Guid.Empty || row["ModuleManufacturerID"].Equals(moduleManufacturerId))
                    && (string.IsNullOrEmpty(moduleMaterial) || materials.Any(x => x.Value == moduleMaterial && row["CellTechnologyID"].Equals(x.Key)))
                    && (!performanceIsChecked || (double)row["PModMPP"] >= performanceMin && (double)row["PModMPP"] <= PerformanceMax)
                    && (!onlyCurrentModules || row["IsRelevant"].Equals(true)))
                .Select(x => new ModuleTypeSearchResult
                {
                    ModuleTypeID = x.ModuleTypeID, Name = x.Name, Manufacturer = x.Manufacturer, ModuleManufacturerID = x.ModuleManufacturerID, PModMPP = x.PModMPP,
                    MaterialID = x.CellTechnologyID, MaterialName = materials.ContainsKey(x.CellTechnologyID) ? materials[x.CellTechnologyID] : null, IsUserDefined = x.IsUserDefined
                })
                .OrderBy(x => x.Manufacturer).ThenBy(x => x.Name).ToList();
        }

        /// <summary>
        /// Returns null when no Material row has that ID.
        /// </summary>
        public ICellTechnology GetMaterial(int materialId) { return Technologies(row => row["ID"].Equals(materialId)).FirstOrDefault(); }

        public IList<ICellTechnology> GetTechnologies() { return Technologies(null); }

        /// <summary>
        /// Maps ID to Name, for example 3 to the name of material 3.
        /// </summary>
        public Dictionary<int, string> GetMaterials() { return GetTechnologies().ToDictionary(x => x.ID, x => x.Name); }

        private List<ICellTechnology> Technologies(Func<DataRow, bool> where)
        {
            // The row decides the class: a CalculationModell cell holding the Int32 value of
            // ThinFilmCell gives CellTechnologyThinFilmCell, and any other value gives
            // CellTechnologyStandard.
            return Store.Select<ICellTechnology>(Material, row => row["CalculationModell"].Equals((int)SDCalculationModell.ThinFilmCell)
                ? (ICellTechnology)new CellTechnologyThinFilmCell() : new CellTechnologyStandard(), where);
        }
    }
}
