/*
 * Declares parameterless change events for project location, power grid, modules, inverters,
 * grids, locations, manufacturers, load profiles, global database and user settings, plus typed
 * events for unit of measure and calculation prerequisites, each paired with a Trigger method.
 */
using System;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter
{
	public interface IEventModel
	{
		event Action ProjectLocationChanged;
		event Action ProjectPowerGridChanged;
		event Action ModulesChanged;
		event Action InvertersChanged;
		event Action PowerGridsChanged;
		event Action LocationsChanged;
		event Action ModuleManufacturerChanged;
		event Action LoadProfilesChanged;
		event Action GlobalDataBaseChanged;
		event Action UserSettingsChanged;
		event Action<IUnitOfMeasure> GlobalUnitOfMeasureChanged;
		event Action<UnitOfMeasureSystem> GlobalUnitOfMeasureSystemChanged;
		/// <summary>
		/// Unlike most events here it carries a bool, which
		/// TriggerActiveProjectCalculationPrereqisitesStateChanged names trueIfReady.
		/// </summary>
		event Action<bool> ActiveProjectCalculationPrereqisitesStateChanged;
		void TriggerProjectLocationChanged();
		void TriggerProjectPowerGridChanged();
		void TriggerModulesChanged();
		void TriggerInvertersChanged();
		void TriggerPowerGridsChanged();
		void TriggerLocationsChanged();
		void TriggerModuleManufacturerChanged();
		void TriggerLoadProfilesChanged();
		void TriggerGlobalDataBaseChanged();
		void TriggerGlobalUnitOfMeasureChanged(IUnitOfMeasure newUnitOfMeasure);
		void TriggerGlobalUnitOfMeasureSystemChanged(UnitOfMeasureSystem unitOfMeasureSystem);
		void TriggerActiveProjectCalculationPrereqisitesStateChanged(bool trueIfReady);
		void TriggerUserSettingsChanged();
	}
}
