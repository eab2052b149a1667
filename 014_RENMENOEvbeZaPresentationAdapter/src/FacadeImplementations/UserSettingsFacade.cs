/*
 * Connects the user-settings business entity to its presentation adapter and persists changes
 * through the user-settings repository. Reads go from BusinessFacade.UserSetting to an adapter
 * fetched by managed id. Saves go the other way: the adapter's managed id looks up the entity,
 * which is handed to SaveUserSettings. SetLocation and StoreModuleFavorites first change
 * BusinessFacade.UserSetting directly, then save it through the GetUserSetting and SaveUserSetting
 * round trip. Module favorites are stored as a list of module type Guids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Domain.Settings;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
    public class UserSettingsFacade : AbstractUIFacade, IUserSettingsFacade
    {
        public UserSettingsFacade(IBusinessFacade businessAccess, IPresentationAdapterRepository presentationAdapterFactory)
            : base(businessAccess, presentationAdapterFactory)
        {
        }

        public UserSettingsPresentationAdapter GetUserSetting()
        {
            UserSettings us = BusinessFacade.UserSetting;

            // The adapter is requested by the entity's managed id without auto commit, so edits to
            // it are not written back on their own; SaveUserSetting is the explicit save step.
            return PresentationAdapterFactory.GetAdapterNoAutoCommit<UserSettingsPresentationAdapter>((long)us.ManagedId);
        }

        public void SaveUserSetting(UserSettingsPresentationAdapter userSettingsPresentationAdapter)
        {
            // Only the adapter's ManagedEntityId is read here; what is saved is the entity that id
            // resolves to in the managed entity repository.
            UserSettings us = BusinessFacade.ManagedEntityRepository.Get<UserSettings>(userSettingsPresentationAdapter.ManagedEntityId);
            BusinessFacade.GetRepository<IUserSettingsRepository>().SaveUserSettings(us);
        }

        public IList<ResultFields> GetResultFields()

        {
            return BusinessFacade.GetRepository<IUserSettingsRepository>().GetResultFields();;
        }

        /// <summary>
        /// Determines whether there is already a local location set.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if this instance has location; otherwise, <c>false</c>.
        /// </returns>
        public bool HasLocation()
        {
            // Guid.Empty is the value that means no location has been chosen yet.
            return BusinessFacade.UserSetting.LocationIDForNewProject != Guid.Empty;
        }

        public void SetLocation(Guid locationID)
        {
            BusinessFacade.UserSetting.LocationIDForNewProject = locationID;

            // Persists the entity that GetUserSetting exposes under the same managed id, so the
            // new location is saved right after it is assigned.
            SaveUserSetting(GetUserSetting());
        }

        public IList<ModuleTypePresentationAdapter> GetModuleFavorites()
        {
            List<ModuleType> mTypeFavorites = new List<ModuleType>();
            ModuleType currentMTypeFavorite;
            // Favorites are resolved in stored order; ids the module type repository returns null
            // for are dropped, so stored [A, B, C] with B unknown yields adapters for A and C
            // only.
            foreach (Guid mTypeId in BusinessFacade.UserSetting.ModuleTypeFavorites)
            {
                currentMTypeFavorite = BusinessFacade.GetRepository<IModuleTypeRepository>().GetModuleType(mTypeId);
                if (currentMTypeFavorite != null)
                {
                    mTypeFavorites.Add(currentMTypeFavorite);
                }
            }

            return PresentationAdapterFactory.CreateList<ModuleTypePresentationAdapter>(mTypeFavorites.Select(x => (long)x.ManagedId).ToArray());
        }

        public void StoreModuleFavorites(IList<ModuleTypePresentationAdapter> favorites)
        {
            // Each adapter's KeepAliveToken, cast to long, is the key used to fetch its ModuleType
            // from the managed entity repository.
            List<ModuleType> mTypeFavorites = favorites.Select(x => BusinessFacade.ManagedEntityRepository.Get<ModuleType>((long)x.KeepAliveToken)).ToList();

            // Replaces the whole favorites list rather than merging, keeping the input order; an
            // empty input list clears all favorites.
            BusinessFacade.UserSetting.ModuleTypeFavorites = new NotifyingArrayList<Guid>(mTypeFavorites.Select(x => x.ModuleTypeID).ToList());

            SaveUserSetting(GetUserSetting());
        }
    }
}
