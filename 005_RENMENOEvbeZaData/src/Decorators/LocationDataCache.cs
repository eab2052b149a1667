/*
 * Wraps another ILocationDataAccess and serves reads from an in-memory cache of Location items
 * keyed by LocationID, filled once from the wrapped source when constructed. Writes go to the
 * wrapped source first and only then to the cache, so if that call throws, the cache is left as it
 * was. The filtered queries build new lists from the cache.
 */
using RENMENO.EvbeZa.Data.DataAccess;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Data.Decorators
{
  public class LocationDataCache : DataAccessCache<Location>, ILocationDataAccess
  {
    private ILocationDataAccess dataAccess;

    public LocationDataCache(ILocationDataAccess toDecorate)
    {
      dataAccess = toDecorate;

      // The key selector is assigned before the first RebuildCache call.
      keyProvider = item => item.LocationID;

      var allLocations = dataAccess.GetLocations();
      RebuildCache(allLocations);
    }

    public Func<Location> FnGetNewLocation { set { dataAccess.FnGetNewLocation = value; } }

    public Location GetLocation(Guid id)
    {
      return GetItem(id);
    }

    public Location GetLocationByRenmenoID(int renmenoId)
    {
      // Compares the Renmeno id with WeatherDataID, only among locations that are not user
      // defined; returns null when none match.
      return Cache.Where(item => !item.IsUserDefined).FirstOrDefault(item => item.WeatherDataID == renmenoId);
    }

    public Location GetLocationByWeatherDataID(Guid guid)
    {
      return Cache.Where(item => !item.IsUserDefined).FirstOrDefault(item => item.WeatherDataGuid == guid);
    }

    public void AddLocation(Location item)
    {
      dataAccess.AddLocation(item);
      AddItem(item);
    }

    public void UpdateLocation(Location item)
    {
      dataAccess.UpdateLocation(item);
      SetItem(item);
    }

    public void DeleteLocation(Guid id)
    {
      dataAccess.DeleteLocation(id);
      // The item is looked up in the cache after the wrapped delete succeeds.
      RemoveItem(GetItem(id));
    }

    public IList<Location> GetLocations()
    {
      return Cache;
    }

    public IList<Location> GetUserLocations()
    {
      return Cache.Where(item => item.IsUserDefined).ToList();
    }

    public IList<Location> GetLocationsForCountry(Guid id)
    {
      return Cache.Where(item => item.CountryID == id).ToList();
    }
  }
}
