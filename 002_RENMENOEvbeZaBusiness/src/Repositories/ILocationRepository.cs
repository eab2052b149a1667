using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Business.Repositories
{
    /// <summary>
    /// Locations interface
    /// </summary>
    public interface ILocationRepository
    {
        /// <summary>
        /// Fetches a local from the repository.
        /// </summary>
        /// <param name="locationId">The location id.</param>
        /// <returns></returns>
        Location GetLocation(Guid locationId);

        /// <summary>
        /// Fetches a location by its renmeno ID
        /// </summary>
        /// <param name="renmenoId"></param>
        /// <returns></returns>
        Location GetLocationByRenmenoID(int renmenoId);

        /// <summary>
        /// Fetches the location by corresponding weather data ID.
        /// </summary>
        /// <param name="guid">The GUID.</param>
        /// <returns></returns>
        Location GetLocationByWeatherDataID(Guid guid);


        /// <summary>
        /// Adds the new local to the repository.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        Guid StoreLocation(Location location);

        /// <summary>
        /// deletes the locations in the persistent datebase.
        /// </summary>
        /// <param name="LocationId"></param>
        void DeleteLocation(Guid LocationId);

        /// <summary>
        /// Returns a valid name for a new location ( i. e. the next free name).
        /// </summary>
        /// <returns></returns>
        string GetValidName(string name);

        /// <summary>
        /// Fetches a list with all locations
        /// </summary>
        IList<Location> GetLocations();

        /// <summary>
        /// Fetches a list with all user locations
        /// </summary>
        IList<Location> GetUserLocations();

        /// <summary>
        /// Fetches a list with all locations for a given contry
        /// </summary>
        IList<Location> GetLocationsForCountry(Guid countryId);


        /// <summary>
        /// Returns the updated version of a local. Useful when a global local has changed in the database while the  local
        /// entity informance has not yet been fetched.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        Location GetUpdatedEntity(Location location);

        /// <summary>
        /// updates the local in the persistent data base.
        /// </summary>
        /// <param name="location"></param>
        void UpdateLocation(Location location);
    }
}
