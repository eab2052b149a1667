/*
 * Maps each result slot that ValueProvider declares onto the matching measured-value container of
 * one project adapter, so result views can read project figures through a shared set of names.
 * Every getter reads the adapter at the moment of access instead of storing the container, and the
 * single constructor sets the adapter that all of them use.
 */
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;

namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues.ValueProviders
{
  /// <summary>
  /// Class mapping specific <see cref="ResultValuesProvider"/> methods to <see cref="ProjectPresentationAdapter"/>
  /// properties.
  /// </summary>
  internal class ProjectValues : ValueProvider
  {
    /// <summary>
    /// Set only by the constructor; every getter except PowerFactor dereferences it, so it must be
    /// non-null before a value is read.
    /// </summary>
    private ProjectPresentationAdapter _project;

    protected override IValueContainer ACNominalPower
    {
      get { return _project.NominalACPowerMeasuredValue; }
    }

    protected override IValueContainer ACEffectivePower
    {
      get { return _project.EffectiveACPowerMeasuredValue; }
    }

    protected override IValueContainer CableLosses
    {
      // Reads through the nested cable-loss adapter and takes its relative (percentage) loss, not
      // the absolute power loss; CableLossesFromYield must be set whenever this is read.
      get { return _project.CableLossesFromYield.PowerLossRelativeMeasuredValue; }
    }

    protected override IValueContainer ConsumptionRatio
    {
      get { return _project.ConsumptionRatioMeasuredValue; }
    }

    protected override IValueContainer EffectivePowerRatio
    {
      get { return _project.EffectivePowerRatioMeasuredValue; }
    }

    protected override IValueContainer EnergyUsability
    {
      get { return _project.EnergyUsabilityMeasuredValue; }
    }
    
    protected override IValueContainer GeneratorPeak
    {
      // Generator peak comes from the connected peak power container.
      get { return _project.ConnectedPeakPowerMeasuredValue; }
    }
    
    protected override IValueContainer ImbalanceLoad
    {
      get { return _project.ImbalanceLoadMeasuredValue; }
    }
    
    protected override IValueContainer InvEffectiveness
    {
      get { return _project.InvEffectivenessMeasuredValue; }
    }

    protected override IValueContainer InverterCount
    {
      get { return _project.InverterCountMeasuredValue; }
    }

    /// <summary>
    /// The module count is the total of connected modules.
    /// </summary>
    protected override IValueContainer ModuleCount
    {
      get { return _project.ModulesTotalConnectedMeasuredValue; }
    }
    
    protected override IValueContainer PerformanceRatio
    {
      get { return _project.PerformanceRatioMeasuredValue; }
    }

    protected override IValueContainer PowerFactor
    {
      // Unlike the other slots, power factor has no project container and yields null.
      get { return null; }
    }
    
    protected override IValueContainer SelfConsumption
    {
      get { return _project.SelfConsumptionMeasuredValue; }
    }
    
    protected override IValueContainer SpecEnergyYield
    {
      get { return _project.SpecEnergyYieldMeasuredValue; }
    }
    
    protected override IValueContainer YearlyEnergyYield
    {
      get { return _project.YearlyEnergyYieldMeasuredValue; }
    }

    public ProjectValues(ProjectPresentationAdapter project)
    {
      _project = project;
    }
  }
}
