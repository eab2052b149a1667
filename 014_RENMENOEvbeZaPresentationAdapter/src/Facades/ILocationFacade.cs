/*
 * Declares how the UI creates, finds, stores and deletes locations, browses regions, countries and
 * locations, and imports and stores weather data.
 */
using System;
using System.Collections.Generic;
using EvbeZa.Common.Files;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.Facades
{
	public interface ILocationFacade
	{
		LocationPresentationAdapter NewLocation();
		LocationPresentationAdapter GetLocation(Guid locationId);
		/// <summary>
		/// Locations can be found by guid, by the RENMENO id or by the id of their weather data.
		/// </summary>
		LocationPresentationAdapter GetLocationByRenmenoID(int renmenoId);
		/// <summary>
		/// Finds a location by the guid of its weather data, as opposed to its own guid, which
		/// GetLocation takes.
		/// </summary>
		LocationPresentationAdapter GetLocationByWeatherDataID(Guid guid);
		void StoreLocation(LocationPresentationAdapter location);
		void DeleteLocation(Guid locationId);
		string GetValidName(string name);
		IList<LocationPresentationAdapter> GetLocations(Guid countryId);
		/// <summary>
		/// Takes the same country id as GetLocations; what counts as usable is decided by the
		/// implementation.
		/// </summary>
		IList<LocationPresentationAdapter> GetUsableLocations(Guid countryId);
		IList<LocationPresentationAdapter> GetUserDefinedLocations();
		CountryPresentationAdapter GetCountry(Guid countryId);
		IList<CountryPresentationAdapter> GetCountries(Guid regionID);
		IList<CountryPresentationAdapter> GetUsableCountries(Guid regionId);
		RegionPresentationAdapter GetRegion(Guid regionID);
		IList<RegionPresentationAdapter> GetRegions();
		IList<RegionPresentationAdapter> GetUsableRegions();
		bool HasWeatherData(LocationPresentationAdapter location);
		void StoreWeatherData(WeatherDataPresentationAdapter weatherDataAdapter);
		WeatherDataPresentationAdapter NewWeatherData();
		FileFilter[] GetWeatherDataFileFilters();
		/// <summary>
		/// Takes a file path; GetWeatherDataFileFilters offers filters for choosing one.
		/// </summary>
		WeatherDataPresentationAdapter ImportWeatherData(string path);
	}
}
