/*
 * Computes a subgenerator's generator area from its module count and the PV module's length and
 * width, each divided by 1000, using SubgeneratorCalculations.CalculateGenArea. The result is
 * recomputed when the subgenerator's module count or the generator's PV module changes. It is
 * queued with Add and sent with Flush. Invalidation emits null to AreaGen and then flushes.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubgeneratorModules
{
  using SubgeneratorCalculations = RENMENO.EvbeZa.Domain.Calculation.SubgeneratorCalculations;
  public class CLSubgeneratorCalcModuleArea : AbstractSubgeneratorModule
  {
    #region Fields

    /// <summary>
    /// Area computed by CalculateResultSet and written later by ApplyResultInternal.
    /// </summary>
    private double result;

    #endregion

    #region Constructors

    public CLSubgeneratorCalcModuleArea(Subgenerator subgenerator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
      : base(subgenerator, resources, repository)
    {
      Invalidate.WhenTargetObject<Subgenerator>(Subgenerator)
      .ChangesItsProperty(x => x.ModulesGen);

      Invalidate.WhenTargetObject<Generator>(Generator)
                .ChangesItsProperty(x => x.PvModule);
    }

    #endregion

    #region AbstractProjectModule Overrides

    public override void CalculateResultSet()
    {
      // ModulesGen.Value and the PvModule dereference depend on IsSourceSetValid having confirmed
      // that both are non-null.
      result = SubgeneratorCalculations.CalculateGenArea(
        Subgenerator.ModulesGen.Value,
        Generator.PvModule.ModuleLength / 1000.0,
        Generator.PvModule.ModuleWidth / 1000.0);
    }

    public override bool IsSourceSetValid()
    {
      return (Subgenerator.ModulesGen != null) 
             && (Generator.PvModule != null);
    }

    protected override bool RequiresCalculationInternal()
    {
      // AreaGen being null marks the area as missing. Any stored value prevents a recalculation.
      return Subgenerator.AreaGen == null;
    }

    protected override void ApplyResultInternal()
    {
      ChangeEmitter.Add<Subgenerator, double?>(
            Subgenerator, 
            x => x.AreaGen,
            result);

      // Add only queues the change, and Flush is what emits it.
      ChangeEmitter.Flush();
    }

    protected override void InvalidateResultSetInternal()
    {
      ChangeEmitter.EmitNull<Subgenerator, double?>(
            Subgenerator,
            x => x.AreaGen);

      ChangeEmitter.Flush();
    }

    #endregion
  }
}
