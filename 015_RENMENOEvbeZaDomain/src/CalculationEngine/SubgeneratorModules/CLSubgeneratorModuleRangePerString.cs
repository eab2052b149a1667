/*
 * Derives the lowest and highest allowed number of modules per string for a subgenerator from the
 * voltage limits of its PV module and its connected inverter. The upper voltage limit is the
 * smaller of the module maximum and the inverter's DC maximum. That limit, the inverter's minimum
 * PV voltage and the generator's two module voltages go to
 * SubgeneratorCalculations.CalculateRangeModulesPerString, which returns both bounds through out
 * parameters. Both bounds are computed together, written together in one flush, and cleared
 * together.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubgeneratorModules
{
  using SubgeneratorCalculations = RENMENO.EvbeZa.Domain.Calculation.SubgeneratorCalculations;
  internal class CLSubgeneratorModuleRangePerString : AbstractSubgeneratorModule
  {
    #region Fields

    /// <summary>
    /// Lower and upper bound, kept from CalculateResultSet until ApplyResultInternal writes them.
    /// </summary>
    private int resultMin;
    private int resultMax;

    #endregion
    
    #region Constructors

    /// <summary>
    /// The watched inputs are the generator's module and its two module voltages, the
    /// subgenerator's tracker connection, and the inverter of the connected subinstallation.
    /// </summary>
    public CLSubgeneratorModuleRangePerString(Subgenerator subgenerator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
      : base(subgenerator, resources, repository)
    {
      Invalidate.WhenTargetObject<Generator>(Generator)
                .ChangesItsProperty(x => x.PvModule);

      Invalidate.WhenTargetObject<Generator>(Generator)
                .ChangesItsProperty(x => x.UModMPPmin);

      Invalidate.WhenTargetObject<Generator>(Generator)
                .ChangesItsProperty(x => x.UMod0Tmin);

      Invalidate.WhenTargetObject<Subgenerator>(Subgenerator)
                .ChangesItsProperty(x => x.ConnectedMPPTracker);

      // The subinstallation is given as a delegate rather than as a fixed object, so the filter is
      // not tied to the value present at construction.
      Invalidate.WhenAnyObjectOfType<Subinstallation>()
                .ThatIsEqualTo(() => ConnectedSubinstallation)
                .ChangesItsProperty(x => x.Inverter);
    }

    #endregion

    #region AbstractProjectModule Overrides

    public override void CalculateResultSet()
    {
      int minModulesString = 0;
      int maxModulesString = 0;
      
      double uModMax = Generator.PvModule.UModMax;
      double uInvMax = ConnectedInverter.UInvDCmax;

      // Example: a module UModMax of 1000 and an inverter UInvDCmax of 850 give a uMax of 850.
      double uMax = 
        uInvMax < uModMax ? uInvMax : uModMax;

      SubgeneratorCalculations.CalculateRangeModulesPerString(uMax,
                                                              ConnectedInverter.UInvPVmin,
                                                              Generator.UModMPPmin.Value,
                                                              Generator.UMod0Tmin.Value,
                                                              out minModulesString,
                                                              out maxModulesString);

      resultMin = minModulesString;
      resultMax = maxModulesString;
    }

    public override bool IsSourceSetValid()
    {
      // This guards every .Value and dereference in CalculateResultSet, including
      // ConnectedInverter.
      return (Generator.PvModule != null)
             && (Generator.UMod0Tmin != null)
             && Generator.UModMPPmin != null
             && (Subgenerator.ConnectedMPPTracker != null)
             && (ConnectedInverter != null);
    }

    protected override bool RequiresCalculationInternal()
    {
      // If either bound is missing, both are recalculated and rewritten.
      return Subgenerator.MaxAllowedModulesPerString == null ||
             Subgenerator.MinAllowedModulesPerString == null;
    }

    protected override void ApplyResultInternal()
    {
      ChangeEmitter.Add<Subgenerator, int?>(
          Subgenerator,
          x => x.MinAllowedModulesPerString,
          resultMin);


      ChangeEmitter.Add<Subgenerator, int?>(
          Subgenerator,
          x => x.MaxAllowedModulesPerString,
          resultMax);

      // One Flush emits both queued bounds, so the minimum and maximum are updated in the same
      // step.
      ChangeEmitter.Flush();
    }

    protected override void InvalidateResultSetInternal()
    {
      // Both bounds are queued as null before the flush, so neither is left stale without the
      // other.
      ChangeEmitter.AddSetNull<Subgenerator, int?>(
        Subgenerator,
        x => x.MinAllowedModulesPerString);

      ChangeEmitter.AddSetNull<Subgenerator, int?>(
        Subgenerator,
        x => x.MaxAllowedModulesPerString);

      ChangeEmitter.Flush();
    }

    #endregion
  }
}
