/*
 * Thin repository over IConsumptionDataAccess in which each method forwards to the data-access
 * object held by AbstractRepository.
 */
using System;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    public class ConsumptionDataRepository : AbstractRepository<IConsumptionDataAccess>, IConsumptionDataRepository
    {
        public ConsumptionDataRepository(IRepositoryFactory factory, IConsumptionDataAccess dataAccess) : base(factory, dataAccess)
        {
        }

        public ConsumptionData GetConsumptionData(Guid guid)
        {
            return DataAccess.GetConsumptionData(guid);
        }

        /// <summary>
        /// The profile must be non-null. Only its ConsumptionDataGuid is read, so this gives the
        /// same result as the Guid overload.
        /// </summary>
        public ConsumptionData GetConsumptionData(LoadProfile profile)
        {
            return GetConsumptionData(profile.ConsumptionDataGuid);
        }

        public void StoreConsumptionData(ConsumptionData data)
        {
            DataAccess.StoreConsumptionData(data);
        }

        public bool ConsumptionDataExists(Guid guid)
        {
            return DataAccess.ConsumptionDataExists(guid);
        }
    }
}
