/*
 * Sums the DC cable losses of a subinstallation's MPP trackers into the subinstallation's own
 * CableLossesDc: absolute loss, relative loss, power on the cable and a loss check state. Only
 * trackers whose DC loss values are all valid for aggregation are counted, and subinstallations of
 * a virtual subproject are skipped. A change to the inverter count, to the tracker list, or to any
 * property of a tracker's DC cable losses clears the totals.
 */
using System.Linq;

using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules {
    public class AGGCableLossesDc : AbstractSubinstallationModule {
        public AGGCableLossesDc(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository) {
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.InverterCount);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
            Invalidate.WhenAnyObjectOfType<CableLosses>().ThatIsPartOf(Subinstallation).AndDeclaredAs<MPPTracker>(x => x.CableLossesDc).ChangesAnyProperty();
        }

        private CableCalculationData result;

        public override void CalculateResultSet() {
            // The filter is a deferred query that runs once for each Select below, with the same
            // trackers in the same order, so index i of both arrays belongs to the same tracker.
            var validMppTrackers = Subinstallation.MPPTrackers.Where(x => x.CableLossesDc.AllValuesValidForAggregation());
            result = CableCalculations.CalculateTotalDCResult(
                validMppTrackers.Select(x => x.CableLossesDc.AsCalculationData()).ToArray(),
                validMppTrackers.Select(x => x.Parent.InverterCount.Value).ToArray());
        }

        public override bool IsSourceSetValid() {
            if (!Subinstallation.InverterCount.HasValue) return false;
            if (!Subinstallation.MPPTrackers.Any(x => x.CableLossesDc.AllValuesValidForAggregation())) return false;
            return !Subproject.IsVirtual;
        }

        protected override bool RequiresCalculationInternal() {
            // A new calculation is needed while the subinstallation's own DC loss values are not
            // all valid for aggregation.
            return !Subinstallation.CableLossesDc.AllValuesValidForAggregation();
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(Subinstallation.CableLossesDc, x => x.PowerLossAbsolute, result.TotalPowerLoss);
            ChangeEmitter.Add(Subinstallation.CableLossesDc, x => x.PowerLossRelative, result.RelativePowerLoss);
            ChangeEmitter.Add(Subinstallation.CableLossesDc, x => x.PowerOnCable, result.ReferencePower);
            ChangeEmitter.Add(Subinstallation.CableLossesDc, x => x.PowerLossState, result.PowerLossCheck);

            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull(Subinstallation.CableLossesDc, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull(Subinstallation.CableLossesDc, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull(Subinstallation.CableLossesDc, x => x.PowerOnCable);
            // The state is reset to CHECK_INDIFFERENT rather than null, so it keeps a value while
            // the numbers are empty.
            ChangeEmitter.Add(Subinstallation.CableLossesDc, x => x.PowerLossState, Check.CHECK_INDIFFERENT);

            ChangeEmitter.Flush();
        }
    }
}
