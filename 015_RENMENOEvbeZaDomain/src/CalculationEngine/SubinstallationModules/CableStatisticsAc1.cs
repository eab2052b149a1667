/*
 * Computes the AC1 cable statistics of one subinstallation as a single cable quantity of the AC1
 * cable's type: the AC1 cable's length multiplied by the inverter count. Invalidation follows
 * changes to the inverter count and to any property of the cable declared as CableAC1 of this
 * subinstallation. CalculateResultSet stores the result in two fields, which ApplyResultInternal
 * then writes to Subinstallation.CableStatisticsAc1. InvalidateResultSetInternal sets both values
 * back to null.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ProjectManager;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules {
    public class CableStatisticsAc1 : AbstractSubinstallationModule {

        #region member
        private IList<CableQuantity> resultCables;
        private double resultLength;
        #endregion

        #region ctor
        public CableStatisticsAc1 (Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository) 
            : base(subinstallation, resources, repository) {

            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.InverterCount);
            Invalidate.WhenAnyObjectOfType<Cable>()
                .ThatIsPartOf(Subinstallation)
                .AndDeclaredAs<Subinstallation>(x => x.CableAC1)
                .ChangesAnyProperty();
        }
        #endregion

        #region overrides
        public override void CalculateResultSet() {
            var cab = Subinstallation.CableAC1;
            // A null length fails the lifted comparison, so null, zero and negative lengths all
            // take the empty branch. Example: a length of 25 with 4 inverters gives one quantity
            // of 100.
            if (cab.Length > 0 && cab.Length != null) {
                // Total length == length of cabel for all inverters of this subinstallation
                var totalLength = Subinstallation.CableAC1.Length.Value * Subinstallation.InverterCount.Value;

                // Create cable quantity
                var cq = new CableQuantity(Subinstallation.CableAC1.CableType, totalLength);
                // The list is wrapped read-only, so the applied list cannot be changed through
                // that wrapper.
                resultCables = new List<CableQuantity>() { cq }.AsReadOnly();
                resultLength = totalLength;
            }
            else {
                // A cable without a positive length still gives a result, but it is an empty list
                // and a length of zero rather than null.
                resultCables = new List<CableQuantity>().AsReadOnly();
                resultLength = 0;
            }
        }

        public override bool IsSourceSetValid() {
            // InverterCount must have a value because CalculateResultSet reads
            // InverterCount.Value. Virtual subprojects produce no statistics.
            return Subinstallation.CableAC1.AllValuesValid() &&
                Subinstallation.InverterCount != null && !Subproject.IsVirtual;
        }

        protected override bool RequiresCalculationInternal() {
            return !Subinstallation.CableStatisticsAc1.AllValuesValid();
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(Subinstallation.CableStatisticsAc1, x => x.Cables, resultCables);
            ChangeEmitter.Add(Subinstallation.CableStatisticsAc1, x => x.TotalLength, resultLength);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull(Subinstallation.CableStatisticsAc1, x => x.Cables);
            ChangeEmitter.AddSetNull(Subinstallation.CableStatisticsAc1, x => x.TotalLength);
            ChangeEmitter.Flush();
        }

        #endregion
    }
}
