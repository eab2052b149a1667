using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
    public interface IRegionDataAccess : IDataAccess
    {
        /// <summary>
        /// Sets the function used to create a new region.
        /// </summary>
        Func<Region> FnGetNewRegion { set; }

        Region GetRegion(Guid regionID);
        /// <summary>
        /// Both add and update return a Guid, so callers get an identifier back from either call.
        /// </summary>
        Guid AddRegion(Region region);
        Guid UpdateRegion(Region region);
        IList<Region> GetRegions();
    }
}
