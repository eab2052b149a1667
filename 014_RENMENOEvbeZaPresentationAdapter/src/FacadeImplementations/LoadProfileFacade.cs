/*
 * Serves load profiles and their consumption data to the UI as presentation adapters. Each method
 * gets domain entities in one of two ways: from repositories obtained through
 * BusinessFacade.GetRepository, or, for an entity an adapter already holds, from
 * ManagedEntityRepository by the adapter's ManagedEntityId. It then turns entities into adapters
 * by passing their ManagedId to PresentationAdapterFactory. Two ids are in play: the managed id
 * links an adapter to its entity, while the profile guid (ProfileID) is what the load profile
 * repository stores, deletes and looks up by.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeZa.Common;
using EvbeZa.Common.Files;
using EvbeZa.Data.Import.ConsumptionData;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.ProjectValidation;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
	public class LoadProfileFacade : AbstractUIFacade, Facades.ILoadProfileFacade
	{
		/// <summary>
		/// Both dependencies go to the base class, which exposes them as the BusinessFacade and
		/// PresentationAdapterFactory that every method here uses.
		/// </summary>
		public LoadProfileFacade(IBusinessFacade businessAccess, IPresentationAdapterRepository presentationAdapterFactory)
			: base(businessAccess, presentationAdapterFactory)
		{
		}

		public LoadProfilePresentationAdapter GetLoadProfile(Guid profileId)
		{
			var loadProfile = BusinessFacade.GetRepository<ILoadProfileRepository>().GetLoadProfile(profileId);
			// Adapters are keyed by the entity's managed id, not by profileId; if ManagedId has no
			// value, .Value throws InvalidOperationException.
			return PresentationAdapterFactory.GetAdapterNoAutoCommit<LoadProfilePresentationAdapter>(loadProfile.ManagedId.Value);
		}

		public IList<LoadProfilePresentationAdapter> GetLoadProfiles()
		{
			var loadProfiles = BusinessFacade.GetRepository<ILoadProfileRepository>().GetLoadProfiles();
			// Produces one adapter per profile, in the order the repository returns them; an empty
			// repository gives an empty list.
			return PresentationAdapterFactory.CreateList<LoadProfilePresentationAdapter>(loadProfiles.Select(item => item.ManagedId.Value).ToArray());
		}

		public IList<LoadProfilePresentationAdapter> GetUserDefinedLoadProfiles()
		{
			var loadProfiles = BusinessFacade.GetRepository<ILoadProfileRepository>().GetLoadProfiles();
			// This filter and the one in GetStandardLoadProfiles are exact complements, so
			// together they split the GetLoadProfiles result with no overlap.
			loadProfiles = loadProfiles.Where(profile => profile.ProfileType == ProfileType.UserDefined).ToList();
			return PresentationAdapterFactory.CreateList<LoadProfilePresentationAdapter>(loadProfiles.Select(item => item.ManagedId.Value).ToArray());
		}

		public IList<LoadProfilePresentationAdapter> GetStandardLoadProfiles()
		{
			var loadProfiles = BusinessFacade.GetRepository<ILoadProfileRepository>().GetLoadProfiles();
			loadProfiles = loadProfiles.Where(profile => profile.ProfileType != ProfileType.UserDefined).ToList();
			return PresentationAdapterFactory.CreateList<LoadProfilePresentationAdapter>(loadProfiles.Select(item => item.ManagedId.Value).ToArray());
		}

		public LoadProfilePresentationAdapter NewLoadProfile()
		{
			var loadProfile = BusinessFacade.ManagedEntityFactory.Get<LoadProfile>();
			var adapter = PresentationAdapterFactory.GetAdapterNoAutoCommit<LoadProfilePresentationAdapter>(loadProfile.ManagedId.Value);
			// The entity store holds new entities weakly: keep this one until its adapter holds it.
			GC.KeepAlive(loadProfile);
			return adapter;
		}

		public void DeleteLoadProfile(LoadProfilePresentationAdapter loadProfilePresentationAdapter)
		{
			// Deletion goes by the adapter's ProfileID; the adapter and its managed entity are not
			// touched here.
			BusinessFacade.GetRepository<ILoadProfileRepository>().DeleteLoadProfile(loadProfilePresentationAdapter.ProfileID);
		}

		public void StoreLoadProfile(LoadProfilePresentationAdapter loadProfilePresentationAdapter)
		{
			var loadProfile = BusinessFacade.ManagedEntityRepository.Get<LoadProfile>(loadProfilePresentationAdapter.ManagedEntityId);
			// The id the repository returns is written back into the adapter, so that later
			// lookups by ProfileID, as in GetConsumptionData and DeleteLoadProfile, find this
			// profile.
			loadProfilePresentationAdapter.ProfileID = BusinessFacade.GetRepository<ILoadProfileRepository>().StoreLoadProfile(loadProfile);
		}

		public IList<LoadProfilePresentationAdapter> GetUsableLoadProfiles(CountryPresentationAdapter countryAdapter)
		{
			// A null country adapter becomes a null country and is passed to the repository as is.
			var country = countryAdapter == null
							? null
							: BusinessFacade.ManagedEntityRepository.Get<Country>(countryAdapter.ManagedEntityId);

			var loadProfiles = FilterUnusableProfiles(BusinessFacade.GetRepository<ILoadProfileRepository>().GetLoadProfilesByCountry(country, false));
			return PresentationAdapterFactory.CreateList<LoadProfilePresentationAdapter>(loadProfiles.Select(item => item.ManagedId.Value).ToArray());
		}

		private IList<LoadProfile> FilterUnusableProfiles(IList<LoadProfile> profiles)
		{
			var consumptionData = BusinessFacade.GetRepository<IConsumptionDataRepository>();
			// The consumption data repository is fetched once and queried per profile; a profile
			// is kept only if data exists for its ConsumptionDataGuid.
			return profiles.Where(item => consumptionData.ConsumptionDataExists(item.ConsumptionDataGuid)).ToList();
		}

		public ConsumptionDataPresentationAdapter GetConsumptionData(LoadProfilePresentationAdapter loadProfilePresentationAdapter)
		{
			if (loadProfilePresentationAdapter == null)
				return null;

			// The profile is reloaded by ProfileID rather than taken from the adapter's managed
			// entity, so this relies on the adapter carrying the ProfileID that StoreLoadProfile
			// sets.
			var loadProfile = BusinessFacade.GetRepository<ILoadProfileRepository>().GetLoadProfile(loadProfilePresentationAdapter.ProfileID);
			var consumptionData = BusinessFacade.GetRepository<IConsumptionDataRepository>().GetConsumptionData(loadProfile);
			if (consumptionData == null)
				return null;

			return PresentationAdapterFactory.GetAdapterNoAutoCommit<ConsumptionDataPresentationAdapter>(consumptionData.ManagedId.Value);
		}

		public void StoreConsumptionData(LoadProfilePresentationAdapter loadProfilePresentationAdapter,
										 ConsumptionDataPresentationAdapter consumptionDataPresentationAdapter)
		{
			var loadProfile = BusinessFacade.ManagedEntityRepository.Get<LoadProfile>(loadProfilePresentationAdapter.ManagedEntityId);
			var consumptionData = BusinessFacade.ManagedEntityRepository.Get<ConsumptionData>(consumptionDataPresentationAdapter.ManagedEntityId);
			// Every call assigns a new guid, so storing the same data twice yields two file ids,
			// and the profile ends up pointing at the latest.
			consumptionData.FileGuid = Guid.NewGuid();

			BusinessFacade.GetRepository<IConsumptionDataRepository>().StoreConsumptionData(consumptionData);
			// This must follow the store above: the profile records the guid under which the data
			// was just saved, and that link is what FilterUnusableProfiles checks.
			loadProfile.ConsumptionDataGuid = consumptionData.FileGuid;
			loadProfilePresentationAdapter.Commit();

			// According to "normal" persistence pattern, we would have only been 
			// forced to call commit and the adapter would have ensured automatic update
			// of the loadProfile domain object. But the profileId is used as the lookup for the
			// consumption data, not the managed object id. So we need to make sure the profile id is set
			StoreLoadProfile(loadProfilePresentationAdapter);
		}

		public FileFilter[] GetConsumptionDataFileFilters()
		{
			// ImportConsumptionData uses the same ConsumptionData type parameter with ImportFile.
			return BusinessFacade.GetImportFileFilters<ConsumptionData>();
		}

		public ConsumptionDataPresentationAdapter ImportConsumptionData(string path, int numberOfDays, int resolution, IUnitOfMeasure unit)
		{
			// numberOfDays, resolution and unit reach the importer unchanged inside one parameter
			// object; numberOfDays becomes ContainedDays.
			var importParameters = new ConsumptionDataImportParameters
										{
											ContainedDays = numberOfDays,
											Resolution = resolution,
											Unit = unit,
										};

			var consumptionData = BusinessFacade.ImportFile<ConsumptionData>(path, importParameters);
			// The imported data is only wrapped here; linking it to a profile is left to
			// StoreConsumptionData.
			var adapter = PresentationAdapterFactory.GetAdapterNoAutoCommit<ConsumptionDataPresentationAdapter>(consumptionData.ManagedId.Value);
			// The entity store holds new entities weakly: keep this one until its adapter holds it.
			GC.KeepAlive(consumptionData);
			return adapter;
		}
	}
}
