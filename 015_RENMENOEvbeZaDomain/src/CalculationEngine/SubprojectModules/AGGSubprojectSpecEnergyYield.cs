/*
 * Computes a subproject's specific energy yield as the summed yearly yield of its subinstallations
 * divided by their summed PGen over 1000, and writes it to the subproject's SpecEnergyYield.
 * Changes to the subinstallation list, or to any member's yield or PGen, are registered as
 * invalidation triggers. Apply and invalidate queue the change and then flush it.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    public class AGGSubprojectSpecEnergyYield : AbstractSubprojectModule
    {
      private double result = 0;
      
      public AGGSubprojectSpecEnergyYield(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subproject, resources, repository)
        {
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);
            
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x => x.YearlyEnergyYield);
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x => x.PGen);
        }

      public override void CalculateResultSet()
      {
        double sumYield = 0;
        double sumP = 0;
        // Only subinstallations that have both values enter either sum, so the two totals cover
        // the same set.
        Subproject.Subinstallations.Where(x => x.YearlyEnergyYield.HasValue && x.PGen.HasValue).Iter(x =>
          {
            sumYield += (double)x.YearlyEnergyYield;
            sumP += (double)x.PGen;
          });

        // Yields of 9000 and 10000 with a PGen of 10000 each give 19000 / (20000 / 1000) = 950.
        result = sumYield / (sumP/1000);
      }

      public override bool IsSourceSetValid()
      {
        return Subproject.Subinstallations.Where(x => x.YearlyEnergyYield.HasValue && x.PGen.HasValue).Count() > 0;
      }

      protected override bool RequiresCalculationInternal()
      {
        return !Subproject.SpecEnergyYield.HasValue;
      }

      protected override void ApplyResultInternal()
      {
        ChangeEmitter.Add(Subproject, x => x.SpecEnergyYield, result);
        ChangeEmitter.Flush();
      }

      protected override void InvalidateResultSetInternal()
      {
        ChangeEmitter.AddSetNull(Subproject, x => x.SpecEnergyYield);
        ChangeEmitter.Flush();
      }
    }
}
