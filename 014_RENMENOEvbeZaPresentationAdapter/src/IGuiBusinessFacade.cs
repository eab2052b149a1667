/*
 * Gathers in one object what the UI needs: the event model, message dispatcher, session, every
 * domain facade and the adapter repository. It also offers application-wide operations for data
 * import and export, installing updates, reloading the project, subproject propositions and
 * automatic layout.
 */
using System.ComponentModel;
using RENMENO.EvbeZa.PresentationAdapter.CustomAdapters;
using RENMENO.EvbeZa.PresentationAdapter.Facades;
using EvbeZa.DataExchange.TransferOperations;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter
{
	public interface IGuiBusinessFacade
	{
		IEventModel EventModel { get; }
		IMessageDispatcher MessageDispatcher { get; }
		ClientSession Session { get; }
		IProjectFacade ProjectFacade { get; }
		IProjectOperations ProjectOperations { get; }
		IInverterTypeFacade InverterTypeFacade { get; }
		ILoadProfileFacade LoadProfileFacade { get; }
		ILocationFacade LocationFacade { get; }
		IModuleFacade ModuleFacade { get; }
		IGlobalSettingsFacade GlobalSettingsFacade { get; }
		IUserSettingsFacade UserSettingsFacade { get; }
		IPresentationAdapterRepository PresentationAdapterFactory { get; }
		/// <summary>
		/// Takes two source paths and returns a DataTransferResult, like the user data import and
		/// export.
		/// </summary>
		DataTransferResult ImportAncestorData(string xs99Path, string xs98Path);
		DataTransferResult ImportUserData(string sourcePath);
		DataTransferResult ExportUserData(string targetPath);
		void InstallUpdates();
		/// <summary>
		/// This overload takes a handler for progress reports; the other takes none.
		/// </summary>
		void InstallUpdates(ProgressChangedEventHandler progressChanged);
		void ReloadProject();
		/// <summary>
		/// The subproject is given as a KeepAliveToken, not as an adapter.
		/// </summary>
		SubprojectPropositionAdapter GetSubprojectProposition(KeepAliveToken subprojectToken, double powerFactor);
		void PerformAutomaticLayout(SubprojectPresentationAdapter subproject);
	}
}
