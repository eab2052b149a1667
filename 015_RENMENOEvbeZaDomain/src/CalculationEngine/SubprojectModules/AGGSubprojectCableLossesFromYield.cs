/*
 * Sums the absolute cable losses of a subproject's subinstallations and derives the relative loss
 * against the subproject's yearly energy yield, writing both onto the subproject's own
 * CableLossesFromYield. The constructor registers the changes that invalidate the result. The
 * calculate, apply and invalidate overrides share the two result fields; apply and invalidate
 * queue their changes on ChangeEmitter and then flush them.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.CalculationLib;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
  public class AGGSubprojectCableLossesFromYield : AbstractSubprojectModule
  {
    private double resultAbs;
    private double resultRel;
    
    public AGGSubprojectCableLossesFromYield(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
        : base(subproject, resources, repository)
    {
      Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.YearlyEnergyYield);
      Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);
      Invalidate.WhenAnyObjectOfType<CableLosses>().ThatIsPartOf(Subproject).AndDeclaredAs<Subinstallation>(x => x.CableLossesFromYield).ChangesItsProperty(x => x.PowerLossAbsolute);
    }


   public override void CalculateResultSet()
    {
      // Subinstallations without an absolute loss are skipped rather than counted as zero.
      resultAbs = Subproject.Subinstallations.Where(x => x.CableLossesFromYield.PowerLossAbsolute.HasValue).Sum(x => x.CableLossesFromYield.PowerLossAbsolute.Value);

      // The loss is taken relative to yield plus loss, so 50 lost with a yield of 950 gives 50 /
      // 1000 = 0.05. Value is read without a check; IsSourceSetValid returns false when the yield
      // is missing.
      resultRel = resultAbs / (Subproject.YearlyEnergyYield.Value + resultAbs);
    }

    public override bool IsSourceSetValid()
    {
      if (Subproject.YearlyEnergyYield.HasValue)
      {
        return Subproject.Subinstallations.Where(x => x.CableLossesFromYield.PowerLossAbsolute.HasValue).Count() > 0;
      }
      return false;
    }

    protected override bool RequiresCalculationInternal()
    {
      // Recalculation is needed unless both the absolute and the relative loss are already set.
      if (Subproject.CableLossesFromYield.PowerLossAbsolute.HasValue)
        return !Subproject.CableLossesFromYield.PowerLossRelative.HasValue;
      else
        return true;
    }

    protected override void ApplyResultInternal()
    {
      ChangeEmitter.Add(Subproject.CableLossesFromYield, x => x.PowerLossAbsolute, resultAbs);
      ChangeEmitter.Add(Subproject.CableLossesFromYield, x => x.PowerLossRelative, resultRel);
      ChangeEmitter.Flush();
    }

    protected override void InvalidateResultSetInternal()
    {
      ChangeEmitter.AddSetNull(Subproject.CableLossesFromYield, x => x.PowerLossAbsolute);
      ChangeEmitter.AddSetNull(Subproject.CableLossesFromYield, x => x.PowerLossRelative);
      ChangeEmitter.Flush();
    }
  }
}
