/*
 * Routes module-manufacturer and module-type requests from the presentation layer to repositories
 * taken from the inherited BusinessFacade. Entity results are turned into presentation adapters:
 * entities are reduced to their managed ids, and PresentationAdapterFactory builds or fetches
 * adapters by those ids. Index, search, material, count and name results come back from the
 * repositories unchanged. New module types start as unsaved entities behind an adapter and are
 * persisted later through StoreModuleType. New manufacturers are stored at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.SearchResults;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
    /// <summary>
    /// Keeps no state of its own; it uses only the business facade and adapter factory passed to
    /// the base constructor.
    /// </summary>
    public class ModuleFacade : AbstractUIFacade, IModuleFacade
    {
        public ModuleFacade(IBusinessFacade businessAccess,
                            IPresentationAdapterRepository presentationAdapterFactory)
            : base(businessAccess, presentationAdapterFactory)
        {
        }

        public IList<ModuleManufacturerPresentationAdapter> GetModuleManufacturers()
        {
            IList<ModuleManufacturer> moduleManufacturers = BusinessFacade.GetRepository<IModuleManufacturerRepository>().GetModuleManufacturers();
            // Adapters are built from the managed ids alone, so the list keeps the repository's
            // order. ToArray runs the projection once, before the factory is called.
            return PresentationAdapterFactory.CreateList<ModuleManufacturerPresentationAdapter>(moduleManufacturers.Select(m => m.ManagedId.Value).ToArray());
        }

        public ModuleManufacturerPresentationAdapter GetModuleManufacturer(Guid moduleManufacturerID)
        {
            ModuleManufacturer pvModuleManufacturer = BusinessFacade.GetRepository<IModuleManufacturerRepository>().GetModuleManufacturer(moduleManufacturerID);
            // The Guid only locates the entity; the adapter is keyed by the entity's managed id,
            // the same key CreateList uses.
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<ModuleManufacturerPresentationAdapter>(pvModuleManufacturer.ManagedId.Value);
        }

        public IList<ModuleTypePresentationAdapter> GetModuleTypes()
        {
            IList<ModuleType> moduleTypes = BusinessFacade.GetRepository<IModuleTypeRepository>().GetModuleTypes();
            return PresentationAdapterFactory.CreateList<ModuleTypePresentationAdapter>(moduleTypes.Select(m => m.ManagedId.Value).ToArray());
        }

        public IList<ModuleTypePresentationAdapter> GetModuleTypes(Guid moduleManufacturerID)
        {
            IList<ModuleType> moduleTypes = BusinessFacade.GetRepository<IModuleTypeRepository>().GetModuleTypes(moduleManufacturerID);
            // Same id-to-adapter projection as the parameterless overload, over only the types the
            // repository returns for this manufacturer.
            return PresentationAdapterFactory.CreateList<ModuleTypePresentationAdapter>(moduleTypes.Select(m => m.ManagedId.Value).ToArray());
        }

        public ModuleTypePresentationAdapter GetModuleType(Guid moduleTypeID)
        {
            ModuleType pvModuleType = BusinessFacade.GetRepository<IModuleTypeRepository>().GetModuleType(moduleTypeID);
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<ModuleTypePresentationAdapter>(pvModuleType.ManagedId.Value);
        }

        public ModuleTypePresentationAdapter GetModuleTypeByManagedId(long pvModuleManagedId)
        {
            // Skips the repository and resolves the adapter straight from a managed id, for
            // callers that already hold one.
            ModuleTypePresentationAdapter pvModuleType = PresentationAdapterFactory.GetAdapterNoAutoCommit<ModuleTypePresentationAdapter>(pvModuleManagedId);
            return pvModuleType;
        }

        public ModuleTypeIndex GetModuleTypeIndex(Guid moduleManufacturerID)
        {
            // Returns the repository's index object directly; no adapters are created for index
            // entries.
            return BusinessFacade.GetRepository<IModuleTypeRepository>().GetModuleTypeIndex(moduleManufacturerID);
        }

        public HierarchicalModuleTypeIndex GetHierarchicalModuleTypeIndex()
        {
            return BusinessFacade.GetRepository<IModuleTypeRepository>().GetHierarchicalModuleTypeIndex();
        }

        public IList<ModuleTypeSearchResult> SearchModule(string searchText, Guid moduleManufacturerId, string moduleMaterial, bool performanceIsChecked, int performanceMin, int PerformanceMax, bool onlyCurrentModules)
        {
            // All filters are forwarded unchanged. How performanceIsChecked gates the
            // performanceMin and PerformanceMax range is decided by the repository.
            return BusinessFacade.GetRepository<IModuleTypeRepository>().SearchModule(searchText, moduleManufacturerId, moduleMaterial, performanceIsChecked, performanceMin, PerformanceMax, onlyCurrentModules);
        }

        public Dictionary<int, string> GetMaterial()
        {
            // Materials come back as an int-keyed map of names, taken as is from the repository.
            Dictionary<int, string> s = BusinessFacade.GetRepository<IModuleTypeRepository>().GetMaterials();
            return s;
        }

        public ManufacturerIndex GetModuleManufacturerIndex()
        {
            return BusinessFacade.GetRepository<IModuleManufacturerRepository>().GetModuleManufacturerIndex();
        }

        public int GetModuleTypeCount()
        {
            return BusinessFacade.GetRepository<IModuleTypeRepository>().GetModuleTypeCount();
        }

        public int GetModuleManufacturersCount()
        {
            return BusinessFacade.GetRepository<IModuleManufacturerRepository>().GetModuleManufacturersCount();
        }

        public void DeleteModuleManufacturer(Guid id)
        {
            // Only the repository is called here; adapters already handed out for this
            // manufacturer are not touched.
            BusinessFacade.GetRepository<IModuleManufacturerRepository>().DeleteModuleManufacturer(id);
        }

        public void DeleteModuleType(Guid id)
        {
            BusinessFacade.GetRepository<IModuleTypeRepository>().DeleteModuleType(id);
        }

        public ModuleTypePresentationAdapter NewModuleType()
        {
            // The entity comes from ManagedEntityFactory and is not stored in a repository, so it
            // stays unsaved until StoreModuleType is called with its adapter.
            ModuleType newModuleType = BusinessFacade.ManagedEntityFactory.Get<ModuleType>();
            var adapter = PresentationAdapterFactory.GetAdapterNoAutoCommit<ModuleTypePresentationAdapter>(newModuleType.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(newModuleType);
            return adapter;
        }
        
        public string GetValidName(Guid manufacturerId, string name)
        {
            // The returned name is whatever the repository derives for this manufacturer; it may
            // differ from the name passed in.
            return BusinessFacade.GetRepository<IModuleTypeRepository>().GetValidName(manufacturerId, name);
        }

        public Guid NewModuleManufacturer(string name)
        {
            // Unlike NewModuleType, the manufacturer is stored right away, and its Guid is
            // returned instead of an adapter.
            ModuleManufacturer newManufacturer = BusinessFacade.ManagedEntityFactory.Get<ModuleManufacturer>();
            newManufacturer.Name = name;
            return BusinessFacade.GetRepository<IModuleManufacturerRepository>().StoreModuleManufacturer(newManufacturer);
        }
        

        public Guid StoreModuleType(ModuleTypePresentationAdapter moduleTypePresentationAdapter)
        {
            // The entity is looked up by the adapter's ManagedEntityId. What gets stored is the
            // managed entity registered under that id, including entities created by
            // NewModuleType.
            ModuleType moduleType = BusinessFacade.ManagedEntityRepository.Get<ModuleType>(moduleTypePresentationAdapter.ManagedEntityId);
            return BusinessFacade.GetRepository<IModuleTypeRepository>().StoreModuleType(moduleType); 
        }

        public IList<ModuleTypePresentationAdapter> GetUserModules()
        {
            IList<ModuleType> userModules = BusinessFacade.GetRepository<IModuleTypeRepository>().GetUserModules();
            // Uses the same id-to-adapter projection as GetModuleTypes, applied to the user
            // modules the repository returns.
            return PresentationAdapterFactory.CreateList<ModuleTypePresentationAdapter>(userModules.Select(x => x.ManagedId.Value).ToArray());
        }
    }
}
