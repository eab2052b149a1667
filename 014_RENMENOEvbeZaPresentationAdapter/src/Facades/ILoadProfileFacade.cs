/*
 * Declares the load profile operations the UI uses; LoadProfileFacade backs it with the load
 * profile and consumption data repositories.
 */
using System;
using System.Collections.Generic;
using EvbeZa.Common.Files;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.Facades
{
	public interface ILoadProfileFacade
	{
		LoadProfilePresentationAdapter GetLoadProfile(Guid profileId);
		IList<LoadProfilePresentationAdapter> GetLoadProfiles();
		IList<LoadProfilePresentationAdapter> GetUserDefinedLoadProfiles();
		IList<LoadProfilePresentationAdapter> GetStandardLoadProfiles();
		LoadProfilePresentationAdapter NewLoadProfile();
		void DeleteLoadProfile(LoadProfilePresentationAdapter loadProfilePresentationAdapter);
		void StoreLoadProfile(LoadProfilePresentationAdapter loadProfilePresentationAdapter);
		/// <summary>
		/// country may be null; the implementation then passes a null country to the repository and
		/// keeps only profiles whose consumption data exists.
		/// </summary>
		IList<LoadProfilePresentationAdapter> GetUsableLoadProfiles(CountryPresentationAdapter country);
		ConsumptionDataPresentationAdapter GetConsumptionData(LoadProfilePresentationAdapter loadProfilePresentationAdapter);
		/// <summary>
		/// Stores the data under a fresh file guid, links the profile to it and then stores the
		/// profile.
		/// </summary>
		void StoreConsumptionData(LoadProfilePresentationAdapter loadProfilePresentationAdapter, ConsumptionDataPresentationAdapter consumptionDataPresentationAdapter);
		FileFilter[] GetConsumptionDataFileFilters();
		ConsumptionDataPresentationAdapter ImportConsumptionData(string path, int numberOfDays, int resolution, IUnitOfMeasure unit);
	}
}
