/*
 * Declares location storage: lookup by location Guid, by an Int32 Renmeno id or by a weather data
 * Guid, then add, update and delete, and listings of all locations, user locations or the
 * locations of one country Guid.
 */
using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Data.DataAccess
{
  public interface ILocationDataAccess : IDataAccess
  {
    Func<Location> FnGetNewLocation {set;}

    Location GetLocation(Guid locationID);

    Location GetLocationByRenmenoID(Int32 renmenoId);

    Location GetLocationByWeatherDataID(Guid guid);

    void AddLocation(Location location);

    void UpdateLocation(Location location);

    void DeleteLocation(Guid locationID);

    IList<Location> GetLocations();

    IList<Location> GetUserLocations();

    IList<Location> GetLocationsForCountry(Guid countryID);
  }
}
