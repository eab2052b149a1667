/*
 * Declares inverter type storage keyed by an Int32 id: single lookup, full listing, and add and
 * update without return values, plus a settable factory delegate.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IInverterTypeDataAccess : IDataAccess
  {
    Func<InverterType> FnGetNewInverterType {set;}

    InverterType GetInverterType(Int32 id);

    void AddInverterType(InverterType inverter);

    void UpdateInverterType(InverterType inverter);

    IList<InverterType> GetInverterTypes();
  }
}
