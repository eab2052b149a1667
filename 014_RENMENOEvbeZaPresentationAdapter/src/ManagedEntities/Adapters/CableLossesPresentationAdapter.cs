using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters
{
  /// <summary>Adapter for the <see cref="CableLoss"/> entity.</summary>
  public class CableLossesPresentationAdapter : AbstractSingleEntityPresentationAdapter<CableLossesPresentationAdapter>, IDisposable
  {
    /// <summary>
    /// Nullable values let the view show "no result" before a loss calculation has produced
    /// figures.
    /// </summary>
    private double? powerLossAbsolute, powerLossRelative, voltageDrop, current;
    private Check cableState;

    /// <summary>Initializes a new instance of the <see cref="CableLossesPresentationAdapter"/> class.</summary>
    /// <param name="managedId">ID of the managed entity.</param>
    /// <param name="releaseCallback">Callback to free the resource of the presentation Adapter.</param>
    /// <param name="factory">Current instance of the presentation adpater Source.</param>
    internal CableLossesPresentationAdapter(long managedId, Action<IManagedEntityPresentationAdapter, CallbackAction> releaseCallback, IPresentationAdapterSource factory)
      : base(managedId, releaseCallback, factory)
    { }


    /// <summary>Initializes the members for measured values.</summary>
    protected override void AdditionalInitialization()
    {
      // Each container is created read-only and registered against its property, so the view
      // formats and converts the value but cannot write back through it.
      PowerLossAbsoluteMeasuredValue = new AdjustedPowerValueContainer(true);
      MeasuredValuesManager.RegisterMeasuredValue(x => x.PowerLossAbsolute, PowerLossAbsoluteMeasuredValue);

      // Relative loss, voltage drop and current all show two decimals, e.g. 1.234 is displayed as
      // "1.23".
      PowerLossRelativeMeasuredValue = new PercentageValueContainer(true) { FormatString = "0.00" };
      MeasuredValuesManager.RegisterMeasuredValue(x => x.PowerLossRelative, PowerLossRelativeMeasuredValue);

      VoltageDropMeasuredValue = new VoltageValueContainer(true) { FormatString = "0.00" };
      MeasuredValuesManager.RegisterMeasuredValue(x => x.VoltageDrop, VoltageDropMeasuredValue);

      // Registration order does not matter; each registration links one property expression to one
      // container.
      CurrentMeasuredValue = new CurrentValueContainer(true) { FormatString = "0.00" };
      MeasuredValuesManager.RegisterMeasuredValue(x => x.Current, CurrentMeasuredValue);
    }

    //------------------------------------------------------------
    #region Properties
    /// <summary>Gets/sets the the resulting power loss.</summary>
    public double? PowerLossAbsolute
    {
      get { return powerLossAbsolute; }
      set
      {
        powerLossAbsolute = value;
        OnPropertyChanged(() => PowerLossAbsolute);
      }
    }

    /// <summary>The container for <see cref="PowerLossAbsolute"/> with the specific properties for formatting and conversion.</summary>
    public AdjustedPowerValueContainer PowerLossAbsoluteMeasuredValue { get; private set; }

    /// <summary>Gets/sets the the resulting power loss.</summary>
    public double? PowerLossRelative
    {
      get { return powerLossRelative; }
      set
      {
        powerLossRelative = value;
        OnPropertyChanged(() => PowerLossRelative);
      }
    }

    /// <summary>The container for <see cref="PowerLossRelative"/> with the specific properties for formatting and conversion.</summary>
    public PercentageValueContainer PowerLossRelativeMeasuredValue { get; private set; }

    /// <summary>Gets/sets the voltage drop.</summary>
    public double? VoltageDrop
    {
      get { return voltageDrop; }
      set
      {
        voltageDrop = value;
        OnPropertyChanged(() => VoltageDrop);
      }
    }

    /// <summary>The container for <see cref="VoltageDrop"/> with the specific properties for formatting and conversion.</summary>
    public VoltageValueContainer VoltageDropMeasuredValue { get; private set; }

    /// <summary>Gets/sets the current.</summary>
    public double? Current
    {
      get { return current; }
      set
      {
        current = value;
        OnPropertyChanged(() => Current);
      }
    }

    /// <summary>The container for <see cref="Current"/> with the specific properties for formatting and conversion.</summary>
    public CurrentValueContainer CurrentMeasuredValue { get; private set; }

    /// <summary>Gets/sets a yield state.</summary>
    public Check PowerLossState
    {
      // The public name differs from the field name; the notification is raised for
      // PowerLossState, which is the name bindings must use.
      get { return cableState; }
      set
      {
        cableState = value;
        OnPropertyChanged(() => PowerLossState);
      }
    }

    #endregion
  }
}
