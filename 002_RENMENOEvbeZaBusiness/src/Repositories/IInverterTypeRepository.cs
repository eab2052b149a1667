using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// The inverter repository allows access to inverters
    /// </summary>
    public interface IInverterTypeRepository
    {
        /// <summary>
        /// Returns the inverter type with the given id.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        InverterType GetInverterType(int id);

        /// <summary>
        /// Returns a list with all inverter types.
        /// </summary>
        /// <returns></returns>
        /// <remarks>
        /// Fetches renmeno and user inverters.
        /// Only the headder will be fetches, e. g. the complementary configurations will be excluded!
        /// </remarks>
        IList<InverterType> GetInverterTypes();


        /// <summary>
        /// Gets indices for the inverters with respect to the given filter settings
        /// </summary>
        /// <param name="filterSettings"></param>
        /// <param name="country"></param>
        /// <param name="restrictingGridCode">The grid code to which the result is restricted to (if specified)</param>
        /// <returns>A list of tuples, where the integer denotes the renmeno ID and the string gives the user id</returns>
        IList<Tuple<int, string>> GetInverterTypeIndex(IInverterTypeFilterSettings filterSettings, Domain.ProjectEntities.Country country, GridCode restrictingGridCode);


        /// <summary>
        /// Returns the updated version of an inverter type. Useful when a global iverter type has changed in the database while the  local
        /// entity informance has not yet been fetched.
        /// </summary>
        /// <param name="inverter"></param>
        /// <returns></returns>
        InverterType GetUpdatedEntity(InverterType inverter);

        /// <summary>
        /// updates the inverter in the repository.
        /// </summary>
        /// <param name="inverter"></param>
        void UpdateInverter(InverterType inverter);
    }
}
