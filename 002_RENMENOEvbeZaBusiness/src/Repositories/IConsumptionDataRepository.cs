using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
   /// <summary>
   /// Contract for reading and storing consumption data, looked up by its own guid or by the load
   /// profile it belongs to. Both lookups throw DataAccessException when nothing matches, so call
   /// ConsumptionDataExists first where a miss is expected. Storing does not restore consistency
   /// with related entities.
   /// </summary>
   public interface IConsumptionDataRepository
   {
        /// <summary>
        /// Returns the Consumption Data instance for a given guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        /// <exception cref="DataAccessException">Thrown, if Consumption Data was not found.</exception>
        ConsumptionData GetConsumptionData(Guid guid);

        /// <summary>
        /// Returns the Consumption Data for the specified Profile
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        /// <exception cref="DataAccessException">Thrown, if Consumption Data was not found.</exception>
        ConsumptionData GetConsumptionData(LoadProfile profile);


        /// <summary>
        /// Stores the Consumption Data instance permanently.
        /// Does not reestabilish internal consistency.
        /// </summary>
        /// <param name="data"></param>
        void StoreConsumptionData(ConsumptionData data);


        /// <summary>
        /// Check, if Conusmption Data with given guid exists within the repository
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
       bool ConsumptionDataExists(Guid guid);
   }
}
