/*
 * Serves regions from the region data access object and adds or updates them; UpdateRegion lets
 * the region with the newer LastUpdate decide what is stored.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
    internal class RegionRepository : AbstractRepository<IRegionDataAccess>, IRegionRepository
    {
        public RegionRepository(IRepositoryFactory factory, IRegionDataAccess dataAccess)
            : base(factory, dataAccess)
        {
        }

        public Region GetRegion(Guid regionID)
        {
            return DataAccess.GetRegion(regionID);
        }

        public IList<Region> GetRegions()
        {
            return DataAccess.GetRegions();
        }

        public void UpdateRegion(Region region)
        {
            // Absent regions are added. Present ones are written only when the incoming stamp is
            // strictly newer, so equal stamps change nothing.
            var update = GetRegion(region.RegionID);

            if (update != null)
            {
                if (region.LastUpdate > update.LastUpdate)
                {
                    DataAccess.UpdateRegion(region);
                }
                else if (update.LastUpdate > region.LastUpdate)
                {
                    region = update;
                }
            }
            else
            {
                DataAccess.AddRegion(region);
            }
        }

        [Obsolete]
        public void Update(IRegionRepository updateRepository)
        {
            // Copies every region from the other repository, updating or adding each one without
            // comparing timestamps.
            foreach (var region in updateRepository.GetRegions())
            {
                if (DataAccess.GetRegion(region.RegionID) != null)
                {
                    DataAccess.UpdateRegion(region);
                }
                else
                {
                    DataAccess.AddRegion(region);
                }
            }
        }
    }
}
