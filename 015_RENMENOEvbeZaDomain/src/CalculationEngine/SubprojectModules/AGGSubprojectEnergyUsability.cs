/*
 * Combines a subproject's energy usability as the mean of its subinstallations' usability values,
 * weighted by their yearly energy yield. Only subinstallations that have both values take part.
 * The module is valid once at least one does, and is recalculated while the subproject's
 * EnergyUsability is empty. Changes to the subinstallation list, or to either value on any
 * subinstallation, make the result stale.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    using RENMENO.EvbeZa.Common;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;
    using System;
    using System.Linq;
    using System.Linq.Expressions;

    public class AGGSubprojectEnergyUsability : AbstractSubprojectModule
    {
        private double result;

        public AGGSubprojectEnergyUsability(RENMENO.EvbeZa.Domain.ProjectEntities.Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository) : base(subproject, resources, repository)
        {
            Invalidate.WhenTargetObject<RENMENO.EvbeZa.Domain.ProjectEntities.Subproject>(base.Subproject).ChangesItsProperty((Expression<Func<RENMENO.EvbeZa.Domain.ProjectEntities.Subproject, object>>) (x => x.Subinstallations));
            Invalidate.WhenAnyObjectOfType<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation>().ThatIsPartOf(base.Subproject).ChangesItsProperty((Expression<Func<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, object>>) (x => x.YearlyEnergyYield));
            Invalidate.WhenAnyObjectOfType<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation>().ThatIsPartOf(base.Subproject).ChangesItsProperty((Expression<Func<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation, object>>) (x => x.EnergyUsability));
        }

        public override void CalculateResultSet()
        {
            double sumOfWeights = 0.0;
            double sumOfYieldsWeighted = 0.0;
            base.Subproject.Subinstallations.Where<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation>(delegate (RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation x) {
                // Subinstallations missing either value are left out of both the weights and the
                // weighted sum.
                return x.YearlyEnergyYield.HasValue && x.EnergyUsability.HasValue;
            }).Iter<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation>(delegate (RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation x) {
                // Yield is the weight, and yield times usability is the weighted term.
                sumOfWeights += x.YearlyEnergyYield.Value;
                sumOfYieldsWeighted += x.YearlyEnergyYield.Value * x.EnergyUsability.Value;
            });
            // Yields 100 and 300 with usabilities 0.9 and 0.5 give (90 + 150) / 400 = 0.6.
            this.result = sumOfYieldsWeighted / sumOfWeights;
        }

        public override bool IsSourceSetValid()
        {
            // Same filter as the calculation, so a valid source always gives at least one term and
            // a non-zero count of weights.
            return (from x in base.Subproject.Subinstallations
                where x.EnergyUsability.HasValue && x.YearlyEnergyYield.HasValue
                select x).Count<RENMENO.EvbeZa.Domain.ProjectEntities.Subinstallation>() > 0;
        }

        protected override void ApplyResultInternal()
        {
            base.ChangeEmitter.Add<RENMENO.EvbeZa.Domain.ProjectEntities.Subproject, double?>(base.Subproject, x => x.EnergyUsability, (double?) this.result);
            base.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            base.ChangeEmitter.AddSetNull<RENMENO.EvbeZa.Domain.ProjectEntities.Subproject, double?>(base.Subproject, x => x.EnergyUsability);
            base.ChangeEmitter.Flush();
        }

        protected override bool RequiresCalculationInternal()
        {
            return !base.Subproject.EnergyUsability.HasValue;
        }
    }
}
