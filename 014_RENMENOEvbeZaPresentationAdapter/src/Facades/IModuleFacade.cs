/*
 * Declares module type and module manufacturer operations for the UI: lookup by guid or managed
 * id, creation, storing, deletion, listing, indices, counts and a filtered search.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Domain.SearchResults;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.Facades
{
	public interface IModuleFacade
	{
		ModuleTypePresentationAdapter GetModuleType(Guid moduleTypeID);
		ModuleTypePresentationAdapter GetModuleTypeByManagedId(long pvModuleManagedId);
		string GetValidName(Guid manufacturerId, string name);
		ModuleTypePresentationAdapter NewModuleType();
		/// <summary>
		/// Module types are created and stored through an adapter, and storing returns their guid,
		/// whereas NewModuleManufacturer takes only a name.
		/// </summary>
		Guid StoreModuleType(ModuleTypePresentationAdapter moduleTypePresentationAdapter);
		void DeleteModuleType(Guid id);
		IList<ModuleTypePresentationAdapter> GetModuleTypes();
		IList<ModuleTypePresentationAdapter> GetModuleTypes(Guid manufacturerID);
		IList<ModuleTypePresentationAdapter> GetUserModules();
		HierarchicalModuleTypeIndex GetHierarchicalModuleTypeIndex();
		ModuleTypeIndex GetModuleTypeIndex(Guid manufacturerId);
		int GetModuleTypeCount();
		/// <summary>
		/// performanceIsChecked comes together with the performanceMin and PerformanceMax bounds;
		/// onlyCurrentModules is a separate flag.
		/// </summary>
		IList<ModuleTypeSearchResult> SearchModule(string searchText, Guid moduleManufacturerId, string moduleMaterial, bool performanceIsChecked, int performanceMin, int PerformanceMax, bool onlyCurrentModules);
		Dictionary<int, string> GetMaterial();
		ModuleManufacturerPresentationAdapter GetModuleManufacturer(Guid manufacturerId);
		Guid NewModuleManufacturer(string name);
		void DeleteModuleManufacturer(Guid id);
		IList<ModuleManufacturerPresentationAdapter> GetModuleManufacturers();
		ManufacturerIndex GetModuleManufacturerIndex();
		int GetModuleManufacturersCount();
	}
}
