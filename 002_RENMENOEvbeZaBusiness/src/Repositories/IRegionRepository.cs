using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// The region repository allows access to regions
    /// </summary>
    public interface IRegionRepository
    {
        /// <summary>
        /// Fetches the region with the given id.
        /// </summary>
        /// <param name="regionID"></param>
        /// <returns></returns>
        Region GetRegion(Guid regionID);

        /// <summary>
        /// Fetches all Regions
        /// </summary>
        IList<Region> GetRegions();

        /// <summary>
        /// Updates the region in the persistent data base.
        /// </summary>
        /// <param name="region"></param>
        void UpdateRegion(Region region);

        /// <summary>
        /// Merges all the contents of a repository into this repository.
        /// </summary>
        /// <param name="updateRepository">The update repository.</param>
        void Update(IRegionRepository updateRepository);


    }
}
