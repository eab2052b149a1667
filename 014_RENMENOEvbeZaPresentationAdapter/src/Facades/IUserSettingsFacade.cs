namespace RENMENO.EvbeZa.PresentationAdapter.Facades
{
	using System;
	using System.Collections.Generic;

	using RENMENO.EvbeZa.Common;
	using RENMENO.EvbeZa.Domain;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.Domain.Settings;
	using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities;
	using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

	/// <summary>
	/// Facade for the usersetting
	/// </summary>
	public interface IUserSettingsFacade
	{
		/// <summary>
		/// Returns the user settings.
		/// </summary>
		/// <returns></returns>
		UserSettingsPresentationAdapter GetUserSetting();

		/// <summary>
		/// Stores the user settings.
		/// </summary>
		/// <param name="userSettings">The user settings.</param>
		void SaveUserSetting(UserSettingsPresentationAdapter userSettings);

		/// <summary>
		/// Returns all available result fields.
		/// </summary>
		/// <returns></returns>
		IList<ResultFields> GetResultFields();

		/// <summary>
		/// Gets a value indicating whether a location was selected. Defaults to false.
		/// </summary>
		/// <returns></returns>
		bool HasLocation();

		/// <summary>
		/// Sets the location.
		/// </summary>
		/// <param name="locationID">The location ID.</param>
		void SetLocation(Guid locationID);

		/// <summary>
		/// Gets a list with all module favorites (including favorites from deactivated locations).
		/// </summary>
		/// <returns></returns>
		IList<ModuleTypePresentationAdapter> GetModuleFavorites();

		/// <summary>
		/// Stores a list of module favorites.
		/// </summary>
		/// <param name="favorites">The favorites.</param>
		void StoreModuleFavorites(IList<ModuleTypePresentationAdapter> favorites);
	}
}
