/*
 * Sets a subinstallation's PowerFactor from the project default, from its custom value, or to 1,
 * and then holds it to the inverter's PowerFactorMin limit. It is recomputed after a change to the
 * custom factor, the inverter, or either of the project's default power factor settings.
 */
using System;

using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules {
    public class MiscCustomPowerFactor : AbstractSubinstallationModule {
        public MiscCustomPowerFactor(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository) {
                Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.CustomPowerFactor);
                Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.Inverter);
                Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.DemandsDefaultPowerFactor);
                Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.DefaultPowerFactor);
        }

        /// <summary>
        /// CalculateResultSet writes this field through this.result, because it declares a local
        /// variable of the same name.
        /// </summary>
        private double result;

        public override void CalculateResultSet() {
            // An inverter that does not use reactive power keeps the factor 1 before clamping.
            double result = 1;
            if (Subinstallation.Inverter.IsUtilizingReacPower) {
                if (Project.DemandsDefaultPowerFactor) {
                    result = Project.DefaultPowerFactor;
                } else {
                    result = Subinstallation.CustomPowerFactor;
                }
            }

            double minUnderExcited = Subinstallation.Inverter.PowerFactorMin;
            // The sign decides the side: negative values are pushed to at most -PowerFactorMin,
            // all others to at least PowerFactorMin. With PowerFactorMin 0.8, -0.9 stays -0.9, 0.5
            // becomes 0.8 and 1 stays 1.
            if (result < 0) {
                this.result = Math.Min(result, -minUnderExcited);
            } else {
                this.result = Math.Max(result, minUnderExcited);
            }
        }

        public override bool IsSourceSetValid() {
            // Valid once an inverter is selected, so calculation runs whenever PowerFactor is empty.
            return Subinstallation.Inverter != null;
        }

        protected override bool RequiresCalculationInternal() {
            return !Subinstallation.PowerFactor.HasValue;
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(Subinstallation, x => x.PowerFactor, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull(Subinstallation, x => x.PowerFactor);
            ChangeEmitter.Flush();
        }
    }
}
