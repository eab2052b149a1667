/*
 * Computes the project's energy usability as the average of its subprojects' usability values,
 * weighted by each subproject's yearly energy yield. The constructor registers what invalidates
 * the result: a change to the project's subproject list, or to the usability or yield of any of
 * its subprojects. CalculateResultSet stores the mean in a field. ApplyResultInternal emits that
 * field onto the project, and InvalidateResultSetInternal emits null for the same property.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Common;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class AGGProjectEnergyUsability
        : AbstractProjectModule
    {
        private double result;

        public AGGProjectEnergyUsability(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
        Invalidate
            .WhenTargetObject(Project)
            .ChangesItsProperty(x => x.Subprojects);
        Invalidate
            .WhenAnyObjectOfType<Subproject>()
            .ThatIsPartOf(Project)
            .ChangesItsProperty(x => x.EnergyUsability);
        Invalidate
            .WhenAnyObjectOfType<Subproject>()
            .ThatIsPartOf(Project)
            .ChangesItsProperty(x => x.YearlyEnergyYield);
        }
        
        public override void CalculateResultSet()
        {
            double sumOfWeights = 0;
            double sumOfYieldsWeighted = 0;
            // Only subprojects with both a yield and a usability value contribute, and they add to
            // both sums together.
            Subprojects
                .Where(x => x.YearlyEnergyYield != null && x.EnergyUsability.HasValue)
                .Iter(x =>
                    {
                        sumOfWeights += x.YearlyEnergyYield.Value;
                        sumOfYieldsWeighted += x.YearlyEnergyYield.Value * x.EnergyUsability.Value;
                    });
            // Example: yields 1000 and 3000 with usability 0.9 and 0.5 give (900 + 1500) / 4000 =
            // 0.6.
            result = sumOfYieldsWeighted / sumOfWeights;
        }

        public override bool IsSourceSetValid()
        {
            return Subprojects.Where(x => x.EnergyUsability.HasValue && x.YearlyEnergyYield.HasValue).Count() > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Calculation is needed only while the project has no usability value, so a value
            // already present counts as current.
            return Project.EnergyUsability.HasValue == false;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Emit(Project, x => x.EnergyUsability, result);
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull(Project, x => x.EnergyUsability);
        }
    }
}
