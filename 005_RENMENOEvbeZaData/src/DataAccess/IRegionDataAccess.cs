/*
 * Declares region storage: lookup by Guid, add and update that both return a Guid, and a full
 * listing, plus a settable delegate of type Func<Region>.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface IRegionDataAccess : IDataAccess
  {
    Func<Region> FnGetNewRegion {set;}

    Region GetRegion(Guid id);

    Guid AddRegion(Region region);

    Guid UpdateRegion(Region region);

    IList<Region> GetRegions();
  }
}
