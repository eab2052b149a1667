using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ObjectIndices;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Access to module manufacturers
    /// </summary>
    public interface IModuleManufacturerRepository
    {
        /// <summary>
        /// Returns a list with all module manufacturers.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Fetches renmeno and user manufactures
        /// </remarks>
        IList<ModuleManufacturer> GetModuleManufacturers();

        /// <summary>
        /// Fetches a module manufacturer
        /// </summary>
        /// <param name="moduleManufacturerID"></param>
        /// <returns></returns>
        ModuleManufacturer GetModuleManufacturer(Guid moduleManufacturerID);

        /// <summary>
        /// Returns a manufactuer, identified by name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        ModuleManufacturer GetManufacturerByName(string name);

        /// <summary>
        /// returns the module manufacturer indices. The indices are tuples consiting of the underlying renmeno id and the user id
        /// </summary>
        /// <returns></returns>
        ManufacturerIndex GetModuleManufacturerIndex();


        /// <summary>
        /// Gets the number of module manufacturers in the database.
        /// </summary>
        /// <returns></returns>
        int GetModuleManufacturersCount();

        /// <summary>
        /// Adds the module manufacturer to the database.
        /// </summary>
        /// <param name="manufacturer">The module manufacturer.</param>
        /// <returns>The guid of the manufacturer that was added</returns>
        Guid StoreModuleManufacturer(ModuleManufacturer manufacturer);


        /// <summary>
        /// Deletes the module manufacturer with the specified id from the database.
        /// </summary>
        /// <param name="id">The manufacturer id.</param>
        /// <returns></returns>
        void DeleteModuleManufacturer(Guid id);

        /// <summary>
        /// Updates the module manufacturer to the database.
        /// </summary>
        /// <param name="manufacturer">The module manufacturer.</param>
        /// <returns></returns>
        void UpdateModuleManufacturer(ModuleManufacturer manufacturer);
    }
}
