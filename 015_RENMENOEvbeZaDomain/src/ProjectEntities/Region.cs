using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// The region entity. Contains information about a region.
    /// </summary>
    public class Region : AbstractManagedEntity
    {
        /// <summary>
        /// Gets or sets the region ID.
        /// </summary>
        /// <value>The region ID.</value>
        public System.Guid RegionID { get; set; }

        /// <summary>
        /// Gets or sets the region name national (in the national region language).
        /// </summary>
        /// <value>The region name national.</value>
        public string RegionNameNational { get; set; }

        /// <summary>
        /// Gets or sets the region name international (in English).
        /// </summary>
        /// <value>The region name international.</value>
        public string RegionNameInternational { get; set; }

		/// <summary>
		/// Gets or sets the last update of the initial data.
		/// </summary>
		/// <value>The last update of the initial data.</value>
        public System.DateTime LastUpdate { get; set; }
	}
}
