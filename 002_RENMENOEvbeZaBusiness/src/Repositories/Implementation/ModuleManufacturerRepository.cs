/*
 * Reads and writes module manufacturers through IModuleManufacturerAccess, mostly by direct
 * forwarding. StoreModuleManufacturer chooses add or update from the ID. UpdateModuleManufacturer
 * falls back from ID to name: an unknown ID with a known name swaps the stored record for the
 * incoming one. The swap reassigns module types through the module type repository taken from the
 * factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public class ModuleManufacturerRepository : AbstractRepository<IModuleManufacturerAccess>, IModuleManufacturerRepository
    {
        public ModuleManufacturerRepository(IRepositoryFactory factory, IModuleManufacturerAccess dataAccess) : base(factory, dataAccess) { }

        public IList<ModuleManufacturer> GetModuleManufacturers()
        {
            return DataAccess.GetModuleManufacturers();
        }

        public ModuleManufacturer GetModuleManufacturer(Guid moduleManufacturerID)
        {
            return DataAccess.GetModuleManufacturer(moduleManufacturerID);
        }

        public ModuleManufacturer GetManufacturerByName(string name)
        {
            return DataAccess.GetManufacturerByName(name);
        }

        public ManufacturerIndex GetModuleManufacturerIndex()
        {
            // Builds an index item from every manufacturer and sorts the items by name before
            // converting them to an index.
            return (from manufacturer in DataAccess.GetModuleManufacturers() 
				select ManufacturerIndex.CreateItem(manufacturer)).OrderBy(item => item.Name).ToIndex();
        }

        public int GetModuleManufacturersCount()
        {
            return DataAccess.GetModuleManufacturersCount();
        }

        public Guid StoreModuleManufacturer(ModuleManufacturer manufacturer)
        {
            // A null or empty ID marks a new record, and the fresh Guid is written onto the
            // caller's entity before it is added.
            if (GuidTools.IsNullOrEmpty(manufacturer.ModuleManufacturerID))
            {
                manufacturer.ModuleManufacturerID = Guid.NewGuid();
                return DataAccess.AddModuleManufacturer(manufacturer);
            }
            return DataAccess.UpdateModuleManufacturer(manufacturer);
        }

        public void DeleteModuleManufacturer(Guid id)
        {
            DataAccess.DeleteModuleManufacturer(id);
        }

        public void UpdateModuleManufacturer(ModuleManufacturer manufacturer)
        {
            // Matching is by ID first. Only when no record has that ID does the name lookup choose
            // between replace and add.
            var targetManufacturer = GetModuleManufacturer(manufacturer.ModuleManufacturerID);
            if (targetManufacturer != null)
            {
                DataAccess.UpdateModuleManufacturer(manufacturer);
            }
            else
            {
                UpdateManufacturerByName(manufacturer);
            }
        }

        private void UpdateManufacturerByName(ModuleManufacturer manufacturer)
        {
            var targetManufactuer = DataAccess.GetManufacturerByName(manufacturer.Name);
            if (targetManufactuer != null)
            {
                ReplaceModuleManufacturer(targetManufactuer, manufacturer);
                return;
            }
            DataAccess.AddModuleManufacturer(manufacturer);
        }

        /// <summary>
        /// Example: the incoming record has ID B and the stored record with the same name has ID A.
        /// B is added, module types move from A to B, and then A is deleted. Reassigned types
        /// therefore only ever point at a record that has already been added.
        /// </summary>
        private void ReplaceModuleManufacturer(ModuleManufacturer targetManufacturer, ModuleManufacturer newManufacturer)
        {
            var formerIndex = targetManufacturer.ModuleManufacturerID;
            var newIndex = newManufacturer.ModuleManufacturerID;
            DataAccess.AddModuleManufacturer(newManufacturer);
            var strategy = Factory.Get<IModuleTypeRepository>();
            strategy.ReassignManufacturer(formerIndex, newIndex);
            DataAccess.DeleteModuleManufacturer(formerIndex);
        }
    }
}
