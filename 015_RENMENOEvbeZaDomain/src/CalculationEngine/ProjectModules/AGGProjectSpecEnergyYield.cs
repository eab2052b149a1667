/*
 * Computes the project's specific energy yield by summing yearly energy yield and generator power
 * (PGen) over the subprojects that have both values, then dividing the yield sum by the power sum
 * divided by 1000. The constructor registers the changes that should clear the result: the
 * project's subproject list, or either input on any subproject that belongs to the project. The
 * value is held in a field from CalculateResultSet until ApplyResultInternal emits it to
 * Project.SpecEnergyYield. InvalidateResultSetInternal emits null to that property instead.
 */
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
  /// <summary>
  /// Aggregates specific energy yield across the project's subprojects.
  /// </summary>
  public class AGGProjectSpecEnergyYield : AbstractProjectModule
  {    
    #region Fields

    /// <summary>
    /// Holds the computed value between CalculateResultSet and ApplyResultInternal.
    /// </summary>
    private double result;

    #endregion

    #region Constructors

    public AGGProjectSpecEnergyYield(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
      : base(project, resources, repository)
    {
      Invalidate.WhenTargetObject<Project>(Project)
                .ChangesItsProperty(x => x.Subprojects);

      Invalidate.WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(Project)
                .ChangesItsProperty(x => x.YearlyEnergyYield);

      Invalidate.WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(Project)
                .ChangesItsProperty(x => x.PGen);
    }

    #endregion

    #region AbstractProjectModule Overrides

    public override void CalculateResultSet()
    {
      double sumYield = 0.0;
      double sumP = 0.0;

      // Subprojects missing either value are left out of both sums, so the yield and power totals
      // always come from the same subprojects.
      Subprojects.Where(x => x.YearlyEnergyYield != null && x.PGen != null)
                      .Iter(x => { sumYield += x.YearlyEnergyYield.Value; sumP += x.PGen.Value; });


      // Example: yields 9000 and 4500 with PGen 10000 and 5000 give 13500 / (15000 / 1000) = 900.
      result = sumYield/(sumP/1000.0);
    }

    public override bool IsSourceSetValid()
    {
      // Requires at least one subproject with both values, matching the sums above.
      return Subprojects.Where(x => x.YearlyEnergyYield != null && x.PGen != null).Count() > 0;
    }

    protected override bool RequiresCalculationInternal()
    {
      // Calculation runs only while the project has no value, so the null emitted on invalidation
      // is what triggers a recalculation.
      return Project.SpecEnergyYield == null;
    }

    protected override void ApplyResultInternal()
    {
      ChangeEmitter.Emit<Project, double?>(
            Project,
            x => x.SpecEnergyYield,
            result);
    }

    protected override void InvalidateResultSetInternal()
    {
      ChangeEmitter.EmitNull<Project, double?>(
            Project,
            x => x.SpecEnergyYield);
    }

    #endregion
  }
}
