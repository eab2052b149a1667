/*
 * Dialog model for picking a location through three cascading lists: region, then country, then
 * location. A region change refills the countries with those usable in that region and empties the
 * locations. A country change refills the locations. The dialog validates only when all three
 * levels are chosen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Dialogs
{
	public class SelectLocationDialog : DialogModel
	{
		private RegionPresentationAdapter selectedRegion;
		public CountryPresentationAdapter selectedCountry;
		private LocationPresentationAdapter selectedLocation;

		public IList<RegionPresentationAdapter> RegionList { get; set; }

		public IList<CountryPresentationAdapter> CountryList { get; set; }

		public IList<LocationPresentationAdapter> LocationList { get; set; }

		public RegionPresentationAdapter SelectedRegion
		{
			get
			{
				return selectedRegion;
			}
			set
			{
				this.selectedRegion = value;
				this.OnPropertyChanged(() => SelectedRegion);
			}
		}

		public CountryPresentationAdapter SelectedCountry
		{
			get
			{
				return selectedCountry;
			}
			set
			{
				this.selectedCountry = value;
				this.OnPropertyChanged(() => SelectedCountry);
			}
		}

		public LocationPresentationAdapter SelectedLocation
		{
			get
			{
				return this.selectedLocation;
			}

			set
			{
				this.selectedLocation = value;
				this.OnPropertyChanged(() => SelectedLocation);
			}
		}

		/// <summary>
		/// Loads the usable regions up front. The country and location lists start empty and are
		/// filled later as selections are made.
		/// </summary>
		public SelectLocationDialog()
		{
			this.Title = Translator.TranslateString("dlgOrtVorlageText");

			var regions = BusinessAccess.LocationFacade.GetUsableRegions();
			this.RegionList = new ObservableCollection<RegionPresentationAdapter>(regions);
			this.CountryList = new ObservableCollection<CountryPresentationAdapter>();
			this.LocationList = new ObservableCollection<LocationPresentationAdapter>();
		}

		/// <summary>
		/// Preselects the path to an existing location. Region, country and location are set in
		/// that order so each list is filled before the level below it is chosen. Guid.Empty leaves
		/// everything unselected.
		/// </summary>
		public SelectLocationDialog(Guid locationId) : this()
		{
			if (locationId != Guid.Empty)
			{
				var location = BusinessAccess.LocationFacade.GetLocation(locationId);
				var country = BusinessAccess.LocationFacade.GetCountry(location.CountryID);
				SelectedRegion = BusinessAccess.LocationFacade.GetRegion(country.RegionID);
				SelectedCountry = country;
				SelectedLocation = location;
			}
		}

		protected override bool OnInputValidated()
		{
			return this.SelectedRegion != null 
				&& this.SelectedCountry != null 
				&& this.SelectedLocation != null;
		}

		/// <summary>
		/// Refills CountryList or LocationList in place, so bound views see the change. Any other
		/// property name leaves both placeholder lists empty, so only the base notification
		/// happens.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			IList entityList = new ArrayList();
			IList dataList = new ArrayList();
			switch (propertyName)
			{
				case "SelectedRegion":
					{
						entityList = (IList)this.CountryList;
						dataList = (IList)BusinessAccess.LocationFacade.GetUsableCountries(this.SelectedRegion.RegionID);
						this.LocationList.Clear();
						break;
					}
				case "SelectedCountry":
					{
						entityList = (IList)this.LocationList;
						// With no country selected, dataList stays empty and the location list is
						// only cleared.
						if (this.SelectedCountry != null)
						{
							dataList = (IList)BusinessAccess.LocationFacade.GetUsableLocations(this.SelectedCountry.CountryID);
						}
						break;
					}
			}

			entityList.Clear();
			foreach (var item in dataList)
			{
				entityList.Add(item);
			}

			base.OnPropertyChanged(propertyName);
		}
	}
}
