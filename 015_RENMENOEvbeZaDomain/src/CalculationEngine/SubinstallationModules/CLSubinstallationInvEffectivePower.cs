/*
 * Works out the effective AC and DC power of a subinstallation's inverter. The AC value is the
 * inverter's effective AC power at the subinstallation's power factor, capped by the AC cutoff.
 * The DC value scales the inverter's maximum DC power by the share of its maximum AC power that
 * this AC value represents. Both values are written through the change emitter and cleared
 * together on invalidation.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Common.Serialization;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    [Since("2.7.0.0")]
    class CLSubinstallationInvEffectivePower : AbstractSubinstallationModule
    {
        private double resultDc;
        private double resultAc;

        public CLSubinstallationInvEffectivePower(
            Subinstallation subinstallation,
            ICalculationResourceProvider resources,
            IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            this.Invalidate
                .WhenTargetObject(this.Subinstallation)
                .ChangesItsProperty(x => x.ACPowerCutoff);
            this.Invalidate
                .WhenTargetObject(this.Subinstallation)
                .ChangesItsProperty(x => x.PowerFactor);
            this.Invalidate
                .WhenTargetObject(this.Subinstallation)
                .ChangesItsProperty(x => x.Inverter);
        }

        public override void CalculateResultSet()
        {
            // Inverter and PowerFactor must both be set here; these are the two fields
            // IsSourceSetValid tests.
            double acEffect = this.Subinstallation.Inverter.GetEffectivePowerAC(this.Subinstallation.PowerFactor.Value);

            // For example, an effective value of 9000 with a cutoff of 8000 gives 8000; a higher
            // cutoff leaves the effective value unchanged.
            this.resultAc = Math.Min(acEffect, this.Subinstallation.ACPowerCutoff);

            double ratio = (this.resultAc / this.Subinstallation.Inverter.PInvACmax);

            // With PInvACmax 10000 and an AC result of 8000, the ratio is 0.8, so a PInvDCmax of
            // 10500 gives a DC result of 8400.
            this.resultDc = this.Subinstallation.Inverter.PInvDCmax * ratio;
        }

        public override bool IsSourceSetValid()
        {
            return
                this.Subinstallation.Inverter != null &&
                this.Subinstallation.PowerFactor != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // True when either stored result is missing.
            return
                !this.Subinstallation.PInvDcEffective.HasValue ||
                !this.Subinstallation.PInvAcEffective.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            // sets values BEFORE sending the change notification to ensure
            // that the UI is updated after the values have been set
            this.ChangeEmitter.Add(this.Subinstallation, x => x.PInvDcEffective, this.resultDc);
            this.ChangeEmitter.Add(this.Subinstallation, x => x.PInvAcEffective, this.resultAc);
            this.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            this.ChangeEmitter.AddSetNull(this.Subinstallation, x => x.PInvDcEffective);
            this.ChangeEmitter.AddSetNull(this.Subinstallation, x => x.PInvAcEffective);
            this.ChangeEmitter.Flush();
        }
    }
}
