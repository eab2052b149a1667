namespace RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure
{
	using System;
	using System.ComponentModel;

	using RENMENO.EvbeZa.Common.UnitsOfMeasure;
	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using RENMENO.EvbeZa.Domain.Settings;

	/// <summary>
	/// Handles the units of measures.
	/// Listens for the changes of units of measure containers and can change the units of measure for all containers.
	/// </summary>
	public interface IMeasuredValuesManager
	{
		///<summary>
		/// Changes the global unit of measure.
		///</summary>
		///<param name="newUnitOfMeasure">The unit of measure to switch.</param>
		void ChangeGlobalUnitOfMeasure(IUnitOfMeasure newUnitOfMeasure);
		
		/// <summary>
		/// Changes the globaly used unit of measure system.
		/// </summary>
		/// <param name="system">The system.</param>
		void ChangeUnitOfMeasureSystem(UnitOfMeasureSystem system);

		///<summary>
		/// This method connects all measured adapters to business logic
		///</summary>
		///<param name="guiBusinessFacade">An instance of IGuiBusinessFacade</param>
		///<param name="funGetUserSettings">The "getter" for actually loaded user settings</param>
		void Connect(IGuiBusinessFacade guiBusinessFacade, Func<UserSettings> funGetUserSettings);

		/// <summary>
		/// This method should be called when source value has been changed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e);

		/// <summary>
		/// This method is used to synchronize all measured value with there source
		///</summary>
		void SynchronizeAllWithSource();
	}
}
