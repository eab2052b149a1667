/*
 * Computes the maximum permitted DC input current for one MPP tracker and stores it in the
 * tracker's IInverterDCMaxPerm. The constructor registers invalidation triggers on the
 * subinstallation, the tracker and the connected subgenerator properties that the calculation
 * reads. IsSourceSetValid guards every nullable value that CalculateResultSet unwraps. The private
 * result field carries the value from CalculateResultSet to ApplyResultInternal, so the
 * calculation has to run before the apply. Invalidation emits null for the same property.
 */
using System;

using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.Calculation;


namespace RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules
{
    using SubgeneratorCalculations = RENMENO.EvbeZa.Domain.Calculation.SubgeneratorCalculations;
    class CLMPPTrackerMaxCurrentPermOnInput : AbstractMppTrackerModule
    {
        #region Private Members

        private Double result;

        #endregion

        #region Constructor

        public CLMPPTrackerMaxCurrentPermOnInput(MPPTracker tracker, ICalculationResourceProvider resources, IManagedEntityRepository repository) 
            : base(tracker, resources, repository)
        {
            Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.PowerFactor);
            Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.Inverter);
            Invalidate.WhenTargetObject(this.MppTracker).ChangesItsProperty(x => x.InvPowerRatio);
            Invalidate.WhenTargetObject(this.MppTracker).ChangesItsProperty(x => x.ConnectedSubgenerator);
            // This trigger compares against ConnectedSubgenerator, which the calculation reads.
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => this.ConnectedSubgenerator).ChangesItsProperty(x => x.UGenMPPdes);
        }

        #endregion

        #region Overridden Methods

        public override void CalculateResultSet()
        {
            // The four inputs are the tracker's power ratio, the inverter's effective DC power at
            // the subinstallation's power factor, the inverter's DC current limit at this
            // tracker's index, and the designed MPP voltage of the connected subgenerator. Each
            // .Value throws if it is empty, which is why IsSourceSetValid checks them first.
            result = SubgeneratorCalculations.CalculateMaxCurrentForInverterInput(
                        MppTracker.InvPowerRatio.Value,
                        Inverter.GetEffectivePowerDC(Subinstallation.PowerFactor.Value),
                        Inverter.IInvDCMax[MppTracker.Index], 
                        ConnectedSubgenerator.UGenMPPdes.Value);
        }

        #region IsSourceSetValid

        public override bool IsSourceSetValid()
        {
            // These checks mirror the .Value reads and the Inverter dereference in
            // CalculateResultSet. If any one fails, CalculateResultSet must not be called.
            return
                this.MppTracker.InvPowerRatio.HasValue &&
                this.ConnectedSubgenerator != null &&
                this.ConnectedSubgenerator.UGenMPPdes.HasValue &&
                this.Subinstallation.PowerFactor.HasValue &&
                this.Inverter != null;
        }

        #endregion

        #endregion

        #region Abstract Method Implementation

        protected override bool RequiresCalculationInternal()
        {
            // A stored value means the result is current, so no recalculation is asked for until
            // invalidation clears it.
            return (!this.MppTracker.IInverterDCMaxPerm.HasValue);
        }

        protected override void ApplyResultInternal()
        {
            // The value is written with the single Emit call here, whereas the other modules in
            // this document use Add followed by Flush.
            ChangeEmitter.Emit(this.MppTracker, x => x.IInverterDCMaxPerm, this.result);
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull(this.MppTracker, x => x.IInverterDCMaxPerm);
        }

        #endregion
    }
}
