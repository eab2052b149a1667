/*
 * Computes one subinstallation's specific energy yield from its yearly energy yield and its PGen
 * divided by 1000, using TimeStepSimulationCalculations.CalculateSpecEnergyYield. A change to
 * either input clears the result. The result is written to SpecEnergyYield with Add and then
 * Flush. Invalidation queues null the same way.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{ 
  class TSSubinstallationCalcSpecYield : AbstractSubinstallationModule
  {
    #region Fields

    private double result;

    #endregion

    #region Constructors
    
    public TSSubinstallationCalcSpecYield(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
      : base(subinstallation, resources, repository)
    {
      Invalidate.WhenTargetObject<Subinstallation>(Subinstallation)
                .ChangesItsProperty(x => x.YearlyEnergyYield);

      Invalidate.WhenTargetObject<Subinstallation>(Subinstallation)
                .ChangesItsProperty(x => x.PGen);
    }

    #endregion

    #region AbstractProjectModule Overrides

    public override void CalculateResultSet()
    {
      // The .Value reads depend on IsSourceSetValid having checked both properties. PGen is scaled
      // by 1000 in the same way as the project-level yield.
      result = TimeStepSimulationCalculations.CalculateSpecEnergyYield(Subinstallation.YearlyEnergyYield.Value, Subinstallation.PGen.Value/1000.0);
    }

    public override bool IsSourceSetValid() 
    {
      return (Subinstallation.PGen != null) && (Subinstallation.YearlyEnergyYield != null);
    }

    protected override bool RequiresCalculationInternal()
    {
      // Runs only while SpecEnergyYield is null, so a null set on invalidation is what causes a
      // recalculation.
      return Subinstallation.SpecEnergyYield == null;
    }

    protected override void ApplyResultInternal()
    {
      ChangeEmitter.Add<Subinstallation, double?>(
        Subinstallation,
        x => x.SpecEnergyYield,
        result);

      ChangeEmitter.Flush();
    }

    protected override void InvalidateResultSetInternal()
    {
      ChangeEmitter.AddSetNull<Subinstallation, double?>(
        Subinstallation,
        x => x.SpecEnergyYield);

      ChangeEmitter.Flush();
    }

    #endregion
  }
}
