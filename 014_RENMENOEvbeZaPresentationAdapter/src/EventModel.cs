using System;
using RENMENO.EvbeZa.Common.UnitsOfMeasure;

//ncrunch: no coverage start
namespace RENMENO.EvbeZa.PresentationAdapter
{
  /// <summary>Implementation of the eventmodel for the eps.</summary>
  public class EventModel : IEventModel
  {
    //----------------------------------
    // Events
    
    /// <summary>Triggers, when the project location has been changed.</summary>
    public event Action ProjectLocationChanged;

    /// <summary>Triggers, when the power grid of the Project has been changed.</summary>
    public event Action ProjectPowerGridChanged;

    /// <summary>Event which triggers if moduleList has been updated.</summary>
    public event Action ModulesChanged;

    /// <summary>Event which triggers if inverterList has been updated.</summary>
    public event Action InvertersChanged;

    /// <summary>Triggers, when power-relevant parameter has been changed.</summary>
    public event Action PowerGridsChanged;

    /// <summary>Triggers, when location-relevant parameter has been changed.</summary>
    public event Action LocationsChanged;

    /// <summary>Triggers, when module manufacturer has benn changed.</summary>
    public event Action ModuleManufacturerChanged;

    /// <summary>Triggers, when LoadProfile were changed.</summary>
    public event Action LoadProfilesChanged;

    /// <summary>Triggers, when GlobalDataBase were changed.</summary>
    public event Action GlobalDataBaseChanged;

    /// <summary>Triggers, when User settings were changed.</summary>
    public event Action UserSettingsChanged;

    /// <summary>Triggers, when he unit of measure-property were changed.</summary>
    public event Action<IUnitOfMeasure> GlobalUnitOfMeasureChanged;

    /// <summary>Triggers, when he unit of measure-property were changed.</summary>
    public event Action<UnitOfMeasureSystem> GlobalUnitOfMeasureSystemChanged;

    ///<summary>Triggers if all Prerequisites for calculation are given.</summary>
    public event Action<bool> ActiveProjectCalculationPrereqisitesStateChanged;

    /// <summary>Invokes the ProjectLocationChanged event.</summary>
    public void TriggerProjectLocationChanged()
    {
      // The null check skips raising when there are no subscribers; the field is read twice, so a
      // handler removed on another thread between the check and the call could still make it null.
      if (ProjectLocationChanged != null)
        ProjectLocationChanged();
    }

    /// <summary>Invokes the ProjectPowerGridChanged event.</summary>
    public void TriggerProjectPowerGridChanged()
    {
      if (ProjectPowerGridChanged != null)
        ProjectPowerGridChanged();
    }

    /// <summary>Invokes the ModulesChanged event. Needed since events within a class can only get triggered from the exposing class.</summary>
    public void TriggerModulesChanged()
    {
      if (ModulesChanged != null)
        ModulesChanged();
    }

    /// <summary>Invokes the InvertersChanged event. Needed since events within a class can only get triggered from the exposing class.</summary>
    public void TriggerInvertersChanged()
    {
      if (InvertersChanged != null)
        InvertersChanged();
    }

    /// <summary>Invokes the PowerGridsChanged event. Needed since events within a class can only get triggered from the exposing class.</summary>
    public void TriggerPowerGridsChanged()
    {
      if (PowerGridsChanged != null)
        PowerGridsChanged();
    }

    /// <summary>Invokes the LocationsChanged event. Needed since events within a class can only get triggered from the exposing class.</summary>
    public void TriggerLocationsChanged()
    {
      if (LocationsChanged != null)
        LocationsChanged();
    }

    /// <summary>Invokes the ModuleManufacturerChanged event.</summary>
    public void TriggerModuleManufacturerChanged()
    {
      if (ModuleManufacturerChanged != null)
        ModuleManufacturerChanged();
    }

    ///  <summary>Invokes the LoadProfilesChanged event.</summary>
    public void TriggerLoadProfilesChanged()
    {
      if (LoadProfilesChanged != null)
        LoadProfilesChanged();
    }

    ///  <summary>Invokes the GlobalDataBaseChanged event.</summary>
    public void TriggerGlobalDataBaseChanged()
    {
      if (GlobalDataBaseChanged != null)
        GlobalDataBaseChanged();
    }

    /// <summary>Invokes the GlobalUnitOfMeasureChanged event.</summary>
    public void TriggerGlobalUnitOfMeasureChanged(IUnitOfMeasure newUnitOfMeasure)
    {
      // The new unit is passed through unchanged, including null if the caller passes null.
      if (GlobalUnitOfMeasureChanged != null)
        GlobalUnitOfMeasureChanged(newUnitOfMeasure);
    }

    /// <summary>Invokes the GlobalUnitOfMeasureSystemChanged event.</summary>
    public void TriggerGlobalUnitOfMeasureSystemChanged(UnitOfMeasureSystem unitOfMeasureSystem)
    {
      // Subscribers receive the selected measurement system so they can switch all value
      // containers at once.
      if (GlobalUnitOfMeasureSystemChanged != null)
        GlobalUnitOfMeasureSystemChanged(unitOfMeasureSystem);
    }

    /// <summary>Invoked, if prerequisites for calculations are given.</summary>
    public void TriggerActiveProjectCalculationPrereqisitesStateChanged(bool trueIfReady)
    {
      // The flag is true when the active project has everything needed for calculation and false
      // when a prerequisite has been lost; subscribers should handle both values.
      if (ActiveProjectCalculationPrereqisitesStateChanged != null)
        ActiveProjectCalculationPrereqisitesStateChanged(trueIfReady);
    }

    /// <summary>Invokes the UserSettingsChanged event.</summary>
    public void TriggerUserSettingsChanged()
    {
      // Every trigger runs its handlers synchronously on the calling thread, so a throwing handler
      // stops the remaining handlers and propagates to the caller.
      if (UserSettingsChanged != null)
        UserSettingsChanged();
    }
  }
}
//ncrunch: no coverage end
