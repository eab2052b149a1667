/*
 * Declares how the UI reads and saves the global settings adapter, with or without automatic
 * commit.
 */
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.Facades
{
	public interface IGlobalSettingsFacade
	{
		GlobalSettingsPresentationAdapter GetGlobalSetting();
		GlobalSettingsPresentationAdapter GetGlobalSetting(bool autoCommit);
		void SaveGlobalSettings(GlobalSettingsPresentationAdapter settings);
	}
}
