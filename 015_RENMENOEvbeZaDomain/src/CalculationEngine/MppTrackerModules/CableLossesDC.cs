/*
 * Calculates DC cable losses for the DC cable of one MPP tracker. CalculateResultSet builds
 * CableCalculationData from the cable, adds the tracker's current and the doubled cable length,
 * and passes this data to CableCalculations only when that length is positive. ApplyResultInternal
 * always writes the total length and the resistance to the cable. It writes the four loss values
 * to CableLossesDc only for a positive length. Invalidation nulls all of these and resets
 * PowerLossState to CHECK_INDIFFERENT. Triggers watch the tracker, its CableLossesDc object, its
 * DC cable and its subgenerator.
 */
using System;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;


namespace RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules
{
    public class CableLossesDC : AbstractMppTrackerModule
    {
        #region Private Members

        /// <summary>
        /// Holds either the calculator's output or, for a zero or negative length, the unmodified
        /// input data.
        /// </summary>
        private CableCalculationData result;

        #endregion

        #region Constructor

        public CableLossesDC(MPPTracker mppTracker, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(mppTracker, resources, repository)
        {
            // Triggers on CableLossesDc are bound to the object the tracker holds at construction
            // time.
            Invalidate.WhenTargetObject(this.MppTracker).ChangesItsProperty(x => x.VoltageOnCableDC);
            Invalidate.WhenTargetObject(this.MppTracker.CableLossesDc).ChangesItsProperty(x => x.PowerOnCable);
            Invalidate.WhenTargetObject(this.MppTracker.CableLossesDc).ChangesItsProperty(x => x.Current);

            // The cable triggers pass a lambda rather than the cable instance, so the comparison
            // reads the tracker's CableDC through that delegate.
            Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => this.MppTracker.CableDC).ChangesItsProperty(x => x.CableType);
            Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => this.MppTracker.CableDC).ChangesItsProperty(x => x.Length);
            Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => this.MppTracker.CableDC).ChangesItsProperty(x => x.Material);

            Invalidate.WhenTargetObject(this.MppTracker).ChangesItsProperty(x => x.ConnectedSubgenerator);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => this.ConnectedSubgenerator).ChangesItsProperty(x => x.StringCount);
        }

        #endregion

        #region Overridden Methods

        public override void CalculateResultSet()
        {
            // The cable's own calculation data is the starting point; the current and the complete
            // length are then filled in.
            CableCalculationData input = this.MppTracker.CableDC.AsCalculationData();
            input.Current = this.MppTracker.CableLossesDc.Current.Value;
            // The complete length is twice the cable length, counting both directions; for
            // example, a Length of 25 gives 50.
            input.CompleteCableLength = this.MppTracker.CableDC.Length.Value * 2;
            // For a zero or negative length, the calculator is skipped and the input itself
            // becomes the result. ApplyResultInternal then writes only the length and the
            // resistance, and leaves the loss fields unchanged.
            if (input.CompleteCableLength > 0)
            {
                result = CableCalculations.CalculateCableResultsDC(input, MppTracker.VoltageOnCableDC.Value, ConnectedSubgenerator.StringCount.Value);
            }
            else
            {
                result = input;
            }
        }

        #region IsSourceSetValid

        public override Boolean IsSourceSetValid()
        {
            // This guard covers each .Value read in CalculateResultSet. It also requires
            // PowerOnCable, which is one of the trigger properties.
            return
                this.MppTracker.CableDC.Length.HasValue &&
                this.MppTracker.VoltageOnCableDC.HasValue &&
                this.ConnectedSubgenerator != null &&
                this.ConnectedSubgenerator.StringCount.HasValue &&
                this.MppTracker.CableLossesDc.Current.HasValue &&
                this.MppTracker.CableLossesDc.PowerOnCable.HasValue;
        }

        #endregion

        #endregion

        #region Abstract Method Implementation

        protected override bool RequiresCalculationInternal()
        {
            // Missing either cable value asks for a recalculation.
            return (!this.MppTracker.CableDC.TotalLength.HasValue || !this.MppTracker.CableDC.Resistance.HasValue);
        }

        protected override void ApplyResultInternal()
        {
            // These two values are written even when the calculator was skipped. In that case
            // CableResistance is whatever AsCalculationData produced.
            ChangeEmitter.Add(this.MppTracker.CableDC, x => x.TotalLength, this.result.CompleteCableLength);
            ChangeEmitter.Add(this.MppTracker.CableDC, x => x.Resistance, this.result.CableResistance);

            // Repeats the length test from CalculateResultSet, so the loss fields are only set
            // when the calculator actually ran.
            if (this.result.CompleteCableLength > 0)
            {
                ChangeEmitter.Add(this.MppTracker.CableLossesDc, x => x.PowerLossRelative, this.result.RelativePowerLoss);
                ChangeEmitter.Add(this.MppTracker.CableLossesDc, x => x.PowerLossAbsolute, this.result.TotalPowerLoss);
                ChangeEmitter.Add(this.MppTracker.CableLossesDc, x => x.VoltageDrop, this.result.VoltageDrop);
                ChangeEmitter.Add(this.MppTracker.CableLossesDc, x => x.PowerLossState, this.result.PowerLossCheck);
            }

            // A single flush follows all of the queued additions.
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(this.MppTracker.CableDC, x => x.TotalLength);
            ChangeEmitter.AddSetNull(this.MppTracker.CableDC, x => x.Resistance);

            ChangeEmitter.AddSetNull(this.MppTracker.CableLossesDc, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull(this.MppTracker.CableLossesDc, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull(this.MppTracker.CableLossesDc, x => x.VoltageDrop);
            // The loss state is reset to CHECK_INDIFFERENT rather than to null, so it keeps a
            // value after invalidation.
            ChangeEmitter.Add(this.MppTracker.CableLossesDc, x => x.PowerLossState, Check.CHECK_INDIFFERENT);

            ChangeEmitter.Flush();
        }

        #endregion
    }
}
