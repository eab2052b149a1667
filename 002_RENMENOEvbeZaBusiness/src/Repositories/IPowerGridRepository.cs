using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Contracts; using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Provides access to power grids
    /// </summary>
    public interface IPowerGridRepository
    {
        /// <summary>
        /// Fetches the power grid with the given id. 
        /// </summary>
        /// <param name="gridId">The grid id.</param>
        PowerGrid GetPowerGrid(int gridId);

        /// <summary>
        /// Fetches the power grid by grid code.
        /// </summary>
        /// <param name="gridCode">The grid code.</param>
        PowerGrid GetPowerGridByGridCode(GridCode gridCode);

        /// <summary>
        /// Fetches the power grids.
        /// </summary>
        IList<PowerGrid> GetPowerGrids();


        /// <summary>
        /// Returns the updated version of a power grid. Useful when a global power grid has changed in the database while the  local
        /// entity informance has not yet been fetched.
        /// </summary>
        /// <param name="powerGrid"></param>
        /// <returns></returns>
        PowerGrid GetUpdatedEntity(PowerGrid powerGrid);

        /// <summary>
        /// updates the power grid in the persistent data base.
        /// </summary>
        /// <param name="powerGrid"></param>
        void UpdatePowerGrid(PowerGrid powerGrid);
    }
}
