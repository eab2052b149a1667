/*
 * Serves the presentation layer with locations, countries, regions and weather data. Each public
 * method either fetches or creates business entities through BusinessFacade repositories and
 * returns adapters that PresentationAdapterFactory builds from the entities' managed IDs, or
 * resolves an adapter back to its entity and stores it. The "usable" lists filter in a chain: a
 * location is usable when weather data exists for its WeatherDataGuid, a country when some usable
 * location carries its CountryID, and a region when some usable country carries its RegionID.
 * Store methods copy the stored ID back onto the adapter, and weather data can be created empty or
 * imported from a file.
 */
using System.Linq;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Common;
using EvbeZa.Common.Files;
using RENMENO.EvbeZa.Domain;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Business.Repositories;
using System;
using System.Collections.Generic;
using EvbeZa.Data.Import.WeatherData;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
    public class LocationFacade : AbstractUIFacade, ILocationFacade
    {
        public LocationFacade(IBusinessFacade businessAccess, IPresentationAdapterRepository presentationAdapterFactory)
            : base(businessAccess, presentationAdapterFactory)
        {
        }

        #region Location

        /// <summary>
        /// Looks up the entity, then asks the factory for an adapter keyed by its ManagedId;
        /// ManagedId.Value throws InvalidOperationException when the entity has no managed ID, so
        /// only managed entities come back. The other single-item getters in this class follow the
        /// same path.
        /// </summary>
        public LocationPresentationAdapter GetLocation(Guid locationId)
        {
            var location = BusinessFacade.GetRepository<ILocationRepository>().GetLocation(locationId);
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<LocationPresentationAdapter>(location.ManagedId.Value);
        }

        public LocationPresentationAdapter GetLocationByRenmenoID(int renmenoId)
        {
            var location = BusinessFacade.GetRepository<ILocationRepository>().GetLocationByRenmenoID(renmenoId);
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<LocationPresentationAdapter>(location.ManagedId.Value);
        }

        public LocationPresentationAdapter GetLocationByWeatherDataID(Guid guid)
        {
            var location = BusinessFacade.GetRepository<ILocationRepository>().GetLocationByWeatherDataID(guid);
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<LocationPresentationAdapter>(location.ManagedId.Value);
        }

        public LocationPresentationAdapter NewLocation()
        {
            // Creates a fresh managed Location; nothing is persisted here, as StoreLocation does
            // that with the returned adapter.
            var location = BusinessFacade.ManagedEntityFactory.Get<Location>();
            var adapter = PresentationAdapterFactory.GetAdapterNoAutoCommit<LocationPresentationAdapter>(location.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(location);
            return adapter;
        }

        /// <summary>
        /// Resolves the adapter back to its managed Location by ManagedEntityId and stores that
        /// entity. It then writes the ID the repository returns into the adapter's LocationID, so a
        /// new location's adapter learns its stored ID.
        /// </summary>
        public void StoreLocation(LocationPresentationAdapter locationAdapter)
        {
            var location = BusinessFacade.ManagedEntityRepository.Get<Location>(locationAdapter.ManagedEntityId);
            locationAdapter.LocationID = BusinessFacade.GetRepository<ILocationRepository>().StoreLocation(location);
        }

        public void DeleteLocation(Guid locationId)
        {
            BusinessFacade.GetRepository<ILocationRepository>().DeleteLocation(locationId);
        }

        public string GetValidName(string name)
        {
            return BusinessFacade.GetRepository<ILocationRepository>().GetValidName(name);
        }

        /// <summary>
        /// Returns adapters for every location the repository lists for the country, with no
        /// weather data check; GetUsableLocations applies that check.
        /// </summary>
        public IList<LocationPresentationAdapter> GetLocations(Guid countryId)
        {
            var locations = BusinessFacade.GetRepository<ILocationRepository>().GetLocationsForCountry(countryId);
            return PresentationAdapterFactory.CreateList<LocationPresentationAdapter>(locations.Select(l => l.ManagedId.Value).ToArray());
        }

        public IList<LocationPresentationAdapter> GetUsableLocations(Guid countryId)
        {
            var allLocations = BusinessFacade.GetRepository<ILocationRepository>().GetLocationsForCountry(countryId);
            var locations = FilterUnusableLocations(allLocations);
            return PresentationAdapterFactory.CreateList<LocationPresentationAdapter>(locations.Select(x => x.ManagedId.Value).ToArray());
        }

        #region privates

        /// <summary>
        /// Keeps a location only if the weather data repository reports data for its
        /// WeatherDataGuid, with one Exists call per location; an empty guid is not screened out
        /// here but passed to Exists as it is.
        /// </summary>
        private IList<Location> FilterUnusableLocations(IList<Location> locations)
        {
            var weatherData = BusinessFacade.GetRepository<IWeatherDataRepository>();
            return locations.Where(item => weatherData.Exists(item.WeatherDataGuid)).ToList();
        }

        #endregion

        /// <summary>
        /// User-defined locations are filtered neither by country nor by weather data.
        /// </summary>
        public IList<LocationPresentationAdapter> GetUserDefinedLocations()
        {
            var locations = BusinessFacade.GetRepository<ILocationRepository>().GetUserLocations();
            return PresentationAdapterFactory.CreateList<LocationPresentationAdapter>(locations.Select(l => l.ManagedId.Value).ToArray());
        }

        #endregion

        #region Country

        public CountryPresentationAdapter GetCountry(Guid countryId)
        {
            var country = BusinessFacade.GetRepository<ICountryRepository>().GetCountry(countryId);
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<CountryPresentationAdapter>(country.ManagedId.Value);
        }

        public IList<CountryPresentationAdapter> GetCountries(Guid regionID)
        {
            var countries = BusinessFacade.GetRepository<ICountryRepository>().GetCountriesForRegion(regionID);
            return PresentationAdapterFactory.CreateList<CountryPresentationAdapter>(countries.Select(c => c.ManagedId.Value).ToArray());
        }

        public IList<CountryPresentationAdapter> GetUsableCountries(Guid regionId)
        {
            var allCountries = BusinessFacade.GetRepository<ICountryRepository>().GetCountriesForRegion(regionId);
            var countries = FilterUnusableCountries(allCountries);
            return PresentationAdapterFactory.CreateList<CountryPresentationAdapter>(countries.Select(x => x.ManagedId.Value).ToArray());
        }

        #region privates

        /// <summary>
        /// Usability is judged from all stored locations, not only those of the given countries: if
        /// usable locations carry CountryIDs A and B, then of countries A, B and C only A and B are
        /// kept. usableCountryIds is a deferred query, so it is run again over the usable locations
        /// for each country tested.
        /// </summary>
        private IList<Country> FilterUnusableCountries(IList<Country> countries)
        {
            var allLocations = BusinessFacade.GetRepository<ILocationRepository>().GetLocations();
            var usableLocations = FilterUnusableLocations(allLocations);
            var usableCountryIds = usableLocations.Select(item => item.CountryID);
            return countries.Where(item => usableCountryIds.Contains(item.CountryID)).ToList();
        }

        #endregion

        #endregion

        #region Region

        public RegionPresentationAdapter GetRegion(Guid regionID)
        {
            var region = BusinessFacade.GetRepository<IRegionRepository>().GetRegion(regionID);
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<RegionPresentationAdapter>(region.ManagedId.Value);
        }

        public IList<RegionPresentationAdapter> GetRegions()
        {
            var regions = BusinessFacade.GetRepository<IRegionRepository>().GetRegions();
            return PresentationAdapterFactory.CreateList<RegionPresentationAdapter>(regions.Select(r => r.ManagedId.Value).ToArray());
        }

        public IList<RegionPresentationAdapter> GetUsableRegions()
        {
            var allRegions = BusinessFacade.GetRepository<IRegionRepository>().GetRegions();
            var regions = FilterUnusableRegions(allRegions);
            return PresentationAdapterFactory.CreateList<RegionPresentationAdapter>(regions.Select(x => x.ManagedId.Value).ToArray());
        }

        #region privates

        /// <summary>
        /// Same pattern one level up: loads every country, filters them through
        /// FilterUnusableCountries, which in turn loads and filters every location, and keeps the
        /// regions whose RegionID appears among the usable countries. One call therefore issues an
        /// Exists query per stored location.
        /// </summary>
        private IList<Region> FilterUnusableRegions(IList<Region> regions)
        {
            var allCountries = BusinessFacade.GetRepository<ICountryRepository>().GetCountries();
            var usableCountries = FilterUnusableCountries(allCountries);
            var usableRegionIds = usableCountries.Select(item => item.RegionID);
            return regions.Where(item => usableRegionIds.Contains(item.RegionID)).ToList();
        }

        #endregion

        #endregion

        /// <summary>
        /// Short-circuits on Guid.Empty, so a location without a weather data link answers false
        /// without a repository query.
        /// </summary>
        public bool HasWeatherData(LocationPresentationAdapter location)
        {
            return location.WeatherDataGuid != Guid.Empty &&
                   BusinessFacade.GetRepository<IWeatherDataRepository>().Exists(location.WeatherDataGuid);
        }

        /// <summary>
        /// Stores the managed WeatherData behind the adapter and only then reads its ID, so the
        /// adapter receives the ID the entity holds after storing.
        /// </summary>
        public void StoreWeatherData(WeatherDataPresentationAdapter weatherDataAdapter)
        {
            var weatherData = BusinessFacade.ManagedEntityRepository.Get<WeatherData>(weatherDataAdapter.ManagedEntityId);
            BusinessFacade.GetRepository<IWeatherDataRepository>().StoreWeatherData(weatherData);
            weatherDataAdapter.ID = weatherData.ID;
        }

        #region import

        public WeatherDataPresentationAdapter NewWeatherData()
        {
            // Same pattern as NewLocation: a new, unstored managed entity wrapped in an adapter.
            var item = BusinessFacade.ManagedEntityFactory.Get<WeatherData>();
            var adapter = PresentationAdapterFactory.GetAdapterNoAutoCommit<WeatherDataPresentationAdapter>(item.ManagedId.Value);
            // The entity store holds new entities weakly: keep this one until its adapter holds it.
            GC.KeepAlive(item);
            return adapter;
        }

        public FileFilter[] GetWeatherDataFileFilters()
        {
            return BusinessFacade.GetImportFileFilters<WeatherData>();
        }
        /// <summary>
        /// Imports the file at path as WeatherData with default import parameters, then wraps the
        /// resulting entity in an adapter. GetWeatherDataFileFilters gives the matching file
        /// filters from the same BusinessFacade.
        /// </summary>
        public WeatherDataPresentationAdapter ImportWeatherData(string path)
        {
            var item = BusinessFacade.ImportFile<WeatherData>(path, new WeatherDataImportParameters());
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<WeatherDataPresentationAdapter>(item.ManagedId.Value);
        }

        #endregion
    }
}
