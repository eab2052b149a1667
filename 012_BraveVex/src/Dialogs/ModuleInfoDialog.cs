/*
 * Dialog model that shows one module type, exposing it as a property that raises change
 * notifications, under a translated title.
 */
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace BraveVex.Dialogs
{
	public class ModuleInfoDialog : DialogModel
	{
		#region public properties

	    private ModuleTypePresentationAdapter moduleInfo;
	    public ModuleTypePresentationAdapter ModuleInfo { get { return moduleInfo; } set { moduleInfo = value; OnPropertyChanged(() => ModuleInfo); } }
		
		#endregion //public properties

		public ModuleInfoDialog(ModuleTypePresentationAdapter moduleInfo)
		{
			ModuleInfo = moduleInfo;
		    Title = Translator.TranslateString("dlgModInfoText");
		}
	}
}
