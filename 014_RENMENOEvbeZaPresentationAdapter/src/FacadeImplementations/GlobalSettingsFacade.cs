/*
 * Gives the presentation layer access to the single global settings object. A read takes the
 * business layer's current settings and returns the presentation adapter registered under its
 * managed id. A save looks the domain entity back up by the adapter's id and hands it to the
 * global settings repository.
 */
using RENMENO.EvbeZa.Business;
using RENMENO.EvbeZa.Business.Repositories;
using RENMENO.EvbeZa.Domain.Settings;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.FacadeImplementations
{
    public class GlobalSettingsFacade : AbstractUIFacade, IGlobalSettingsFacade
    {

        #region Constructors

        public GlobalSettingsFacade(IBusinessFacade businessAccess, IPresentationAdapterRepository presentationAdapterFactory) : base(businessAccess, presentationAdapterFactory)
        {

        }

        #endregion

        #region IGlobalSettingsFacade Members

        public GlobalSettingsPresentationAdapter GetGlobalSetting()
        {
            // The parameterless overload always asks for autoCommit true.
            return GetGlobalSetting(true);
        }

        public GlobalSettingsPresentationAdapter GetGlobalSetting(bool autoCommit)
        {
            GlobalSettings globalSettings = BusinessFacade.GlobalSetting;

            // ManagedId.Value is read, so the settings must already carry a managed id. autoCommit
            // goes straight to the adapter factory.
            return PresentationAdapterFactory.GetAdapter<GlobalSettingsPresentationAdapter>(globalSettings.ManagedId.Value, autoCommit);
        }

        public void SaveGlobalSettings(GlobalSettingsPresentationAdapter settingsAdapter)
        {
            // Only the adapter's id is read here. The repository saves whatever the managed domain
            // entity holds, not values copied off the adapter.
            GlobalSettings globalSettings = BusinessFacade.ManagedEntityRepository.Get<GlobalSettings>(settingsAdapter.ManagedEntityId);

            BusinessFacade.GetRepository<IGlobalSettingsRepository>().SaveGlobalSettings(globalSettings);
        }
        #endregion
    }
}
