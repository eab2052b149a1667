/*
 * Declares getting, storing and existence checks of consumption data by Guid; unlike the other
 * data access interfaces here, it does not extend IDataAccess.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IConsumptionDataAccess
  {
    Func<ConsumptionData> FnGetNew {set;}

    ConsumptionData GetConsumptionData(Guid guid);

    void StoreConsumptionData(ConsumptionData data);

    bool ConsumptionDataExists(Guid guid);
  }
}
