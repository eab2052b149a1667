/*
 * Location repository that passes reads to the location data access and prepares locations before
 * writing them. StoreLocation saves user edits. It fills the weather fields either from the
 * location already linked to the chosen weather data or, for user-defined weather data, by
 * computing the longitude adjustment. It then stamps the location, marks it user-defined, and adds
 * or updates it. UpdateLocation and GetUpdatedEntity merge incoming locations. A new location that
 * is not user-defined is refused when another location already links to its weather data.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Calculation;

namespace RENMENO.EvbeZa.Business.Repositories.Implementation
{
	public class LocationRepository : AbstractRepository<ILocationDataAccess>, ILocationRepository
	{
		public LocationRepository(IRepositoryFactory factory, ILocationDataAccess dataAccess)
			: base(factory, dataAccess) { }

		public Location GetLocation(Guid locationId)
		{
			return DataAccess.GetLocation(locationId);
		}
        
	    public Location GetLocationByRenmenoID(Int32 renmenoId)
        {
            return DataAccess.GetLocationByRenmenoID(renmenoId);
        }
        
        public Location GetLocationByWeatherDataID(Guid guid)
        {
            return DataAccess.GetLocationByWeatherDataID(guid);
        }

        public Guid StoreLocation(Location location)
        {
            // The location found by WeatherDataGuid serves as a template. Its weather ID,
            // coordinates, longitude adjustment, Factor and dT overwrite the values on the
            // incoming location.
            if (!location.IsWeatherDataUserDefined)
            {
                Location template = GetLocationByWeatherDataID(location.WeatherDataGuid);
                location.WeatherDataID = template.WeatherDataID;
                location.Latitude = template.Latitude;
                location.Longitude = template.Longitude;
                location.LongitudeAdust = template.LongitudeAdust;
                location.Factor = template.Factor;
                location.dT = template.dT;
            }
            else
            {
                // Math.Round uses banker's rounding by default, so a time zone of 2.5 becomes 2
                // and 3.5 becomes 4 before the adjustment is calculated.
                location.LongitudeAdust = ProjectCalculations.CalcLongitudeAdjust((int)Math.Round(location.TimeZone), location.TimeAdjust);
            }
            // Whichever branch ran above, every stored location gets the current local time as
            // LastUpdate and is flagged user-defined.
            location.LastUpdate = DateTime.Now;
            location.IsUserDefined = true;
            // An empty ID means a new record, so a fresh Guid is assigned before the add and
            // returned to the caller.
            if (GuidTools.IsNullOrEmpty(location.LocationID))
            {
                location.LocationID = Guid.NewGuid();
                DataAccess.AddLocation(location);
            }
            else
            {
                DataAccess.UpdateLocation(location);
            }
            return location.LocationID;
        }

        public void DeleteLocation(Guid locationId)
        {
            this.DataAccess.DeleteLocation(locationId);
        }

	    /// <summary>
	    /// The national names of all stored locations are passed, together with the requested name,
	    /// to StringTools.NumberSequentially, which produces the result.
	    /// </summary>
	    public string GetValidName(string name)
	    {
	        List<string> knownNames = (from x in GetLocations() select x.LocationNameNational).ToList();
	        return StringTools.NumberSequentially(name, knownNames);
	    }

	    public IList<Location> GetLocations()
		{
			return this.DataAccess.GetLocations();
		}
        
	    public IList<Location> GetUserLocations() 
        { 
            return DataAccess.GetUserLocations(); 
        }
				
	    public IList<Location> GetLocationsForCountry(Guid countryId)
		{
			return DataAccess.GetLocationsForCountry(countryId);
		}

        /// <summary>
        /// The incoming location wins only when none is stored or the stored LastUpdate is earlier.
        /// Otherwise the stored one is returned unchanged.
        /// </summary>
        public Location GetUpdatedEntity(Location location)
        {
            Location target = this.GetLocation(location.LocationID);
            if (target == null || target.LastUpdate < location.LastUpdate)
            {
                this.UpdateLocation(location);
            }
            else
            {
                location = target;
            }
            return location;
        }

	    /// <summary>
	    /// The duplicate check runs only when adding a location that is not user-defined. Updates
	    /// of existing locations skip it.
	    /// </summary>
	    public void UpdateLocation(Location location)
	    {
	        Location target = this.GetLocation(location.LocationID);
            if (target == null)
            {
                if(!location.IsUserDefined)
                {
                    this.CheckForDuplicateWeatherData(location);
                }
                this.DataAccess.AddLocation(location);
            }
            else
            {
                this.DataAccess.UpdateLocation(location);
            }
        }

        /// <summary>
        /// Only locations with a different LocationID are compared, so a location never conflicts
        /// with itself. A match throws DataException, which stops the add in UpdateLocation.
        /// </summary>
        private void CheckForDuplicateWeatherData(Location location)
        {
            // Wird bereits eine Location verwendet, welche auf diese WeatherData-ID verlinkt?
            if (this.DataAccess.GetLocations().Where(x => x.LocationID != location.LocationID).Any(x => x.WeatherDataGuid == location.WeatherDataGuid))
            {
                throw new System.Data.DataException(string.Format("Weather data ID {0} of location \"{1}\" is already in use!", location.WeatherDataGuid, location.LocationNameNational));
            }
        }
	}
}
