/*
 * Combines the DC cable statistics of a subinstallation's MPP trackers into the subinstallation's
 * own CableStatisticsDc. Each tracker's cable lengths are multiplied by the inverter count, the
 * per-tracker lists are merged with CableStatistics.MergeQuantities, and the merged lengths are
 * summed into a total. Changes to the inverter count, to the tracker list, or to any property of a
 * tracker's DC cable statistics invalidate the result.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules {
    public class AGGCableStatisticsDc : AbstractSubinstallationModule {
        // ***************** Module INPUTS ***************
        // Subinstallation.InverterCount
        // Subinstallation.MPPTrackers

        private IList<CableQuantity> resultCables;
        // in meter
        private double resultLength;

        #region public

        public AGGCableStatisticsDc(Subinstallation subinstallation, ICalculationResourceProvider resources,
                                    IManagedEntityRepository repository) :
            base(subinstallation, resources, repository) {
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.InverterCount);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
            // The trigger fires only for CableStatistics held as a tracker's CableStatisticsDc
            // inside this subinstallation.
            Invalidate.WhenAnyObjectOfType<CableStatistics>().ThatIsPartOf(Subinstallation).
                AndDeclaredAs<MPPTracker>(x => x.CableStatisticsDc).ChangesAnyProperty();
        }

        public override void CalculateResultSet() {
            // IsSourceSetValid requires InverterCount to have a value before this runs.
            var inverterCount = Subinstallation.InverterCount.Value;
            // Trackers whose statistics are not fully valid are dropped. Aggregate has no seed and
            // needs at least one list, which the Any check in IsSourceSetValid ensures. With an
            // inverter count of 2, a 10 m cable becomes 20 m before merging. The result is
            // read-only.
            resultCables = Subinstallation.MPPTrackers.Where(y => y.CableStatisticsDc.AllValuesValid()).
                Select(x => x.CableStatisticsDc).Select(
                x => x.Cables.Select(y => new CableQuantity(y.CableType, y.Length * inverterCount)).ToList()).
                Aggregate((x1, x2) => CableStatistics.MergeQuantities(x1, x2)).ToList().AsReadOnly();
            // The total is in meters: the sum of the merged quantities' lengths.
            resultLength = resultCables.Sum(x => x.Length);
        }

        public override bool IsSourceSetValid() {
            if (Subinstallation.InverterCount.HasValue &&
                Subinstallation.MPPTrackers.Any(x => x.CableStatisticsDc.AllValuesValid())) {
                // A virtual subproject gets no aggregate even when all inputs are present.
                return !Subproject.IsVirtual;
            }
            else {
                return false;
            }
        }

        #endregion public

        protected override bool RequiresCalculationInternal() {
            // Recalculates whenever the subinstallation's DC statistics are not all valid.
            return !Subinstallation.CableStatisticsDc.AllValuesValid();
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(Subinstallation.CableStatisticsDc, x => x.Cables, resultCables);
            ChangeEmitter.Add(Subinstallation.CableStatisticsDc, x => x.TotalLength, resultLength);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull<CableStatistics, IList<CableQuantity>>(Subinstallation.CableStatisticsDc, x => x.Cables);
            ChangeEmitter.AddSetNull<CableStatistics, double?>(Subinstallation.CableStatisticsDc, x => x.TotalLength);
            ChangeEmitter.Flush();
        }
    }
}
