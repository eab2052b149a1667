/*
 * Managed entity describing a country: its identifiers, national and international names,
 * preferred grid codes and last update time.
 */
using System;

using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.ProjectEntities 
{
	public class Country : AbstractManagedEntity
	{
		#region Properties

        public Guid RegionID { get; set; }
        public Guid CountryID { get; set; }
        public string CountryNameNational { get; set; }
        public string CountryNameInternational { get; set; }
        public GridCode PreferedGrids { get; set; }

	    /// <summary>
	    /// Marked obsolete, so code that reads or writes it compiles with a warning.
	    /// </summary>
	    [Obsolete]
	    public int InverterIDCode { get; set; }

	    public int WrLandID { get; set; }
        public DateTime LastUpdate { get; set;}

		#endregion
	}
}
