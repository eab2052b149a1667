/*
 * Declares power grid storage keyed by an Int32 id, with a second lookup by Int32 grid code, then
 * add, update, delete and a full listing, plus a settable delegate of type Func<PowerGrid>.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IPowerGridAccess : IDataAccess
  {
    Func<PowerGrid> FnGetNewPowerGrid { set; }

    PowerGrid GetPowerGrid(Int32 powerGridId);

    PowerGrid GetPowerGridByGridCode(Int32 gridCode);

    void AddPowerGrid(PowerGrid powerGrid);

    void UpdatePowerGrid(PowerGrid powerGrid);

    void DeletePowerGrid(Int32 GridId);

    IList<PowerGrid> GetPowerGrids();
  }
}
