/*
 * Sums the AC system power of a subproject's subinstallations and relates it to the subproject's
 * PGen. The sum is stored as EffectiveACPower and the ratio as EffectivePowerRatio. PGen, the
 * subinstallation list, and any subinstallation's PSystemAC trigger invalidation.
 */
using System.Linq;
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules {
    public class AGGEffectiveAcPower : AbstractSubprojectModule {
        // ***************** INPUTS ***************
        // Subproject.PGen
        // Subinstallation.PSystemAC

        private double resultAbsolute;
        private double resultRelative;

        // ***************** Constructor ***************

        public AGGEffectiveAcPower(Subproject subproject, ICalculationResourceProvider resources,
                                   IManagedEntityRepository repository) :
            base(subproject, resources, repository) {
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.PGen);
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).
                ChangesItsProperty(x => x.PSystemAC);
        }

        public override void CalculateResultSet() {
            // Subinstallations without PSystemAC are skipped rather than blocking; e.g. 4.0, null
            // and 6.0 give 10.0, and with PGen 12.5 the ratio is 0.8.
            resultAbsolute = Subinstallations.Where(x => x.PSystemAC.HasValue).Sum(x => x.PSystemAC.Value);
            // A PGen of 0 gives infinity, or NaN when the sum is also 0, by double division rather
            // than an exception.
            resultRelative = resultAbsolute / Subproject.PGen.Value;
        }

        public override bool IsSourceSetValid() {
            // At least one subinstallation must report PSystemAC, and PGen must be set.
            if (Subinstallations.Any(x => x.PSystemAC.HasValue)) {
                return Subproject.PGen.HasValue;
            }
            return false;
        }

        protected override bool RequiresCalculationInternal() {
            // Either output missing causes both to be recalculated and emitted together.
            return !Subproject.EffectivePowerRatio.HasValue || !Subproject.EffectiveACPower.HasValue;
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(Subproject, x => x.EffectivePowerRatio, resultRelative);
            ChangeEmitter.Add(Subproject, x => x.EffectiveACPower, resultAbsolute);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull<Subproject, double?>(Subproject, x => x.EffectivePowerRatio);
            ChangeEmitter.AddSetNull<Subproject, double?>(Subproject, x => x.EffectiveACPower);
            ChangeEmitter.Flush();
        }
    }
}
