/*
 * Produces the project-wide cable statistics by adding together the project's AC and DC cable
 * statistics. The constructor registers invalidation on any property change of either source.
 * CalculateResultSet fills two fields that ApplyResultInternal later writes to
 * Project.CableStatisticsTotal through ChangeEmitter, so it must run first.
 * InvalidateResultSetInternal sets both target values to null, and RequiresCalculationInternal
 * reports work whenever any total value is invalid.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ProjectManager;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules {
    public class CableStatisticsTotal : AbstractProjectModule {

        #region member
        private IList<CableQuantity> resultCables;
        private double resultLength;
        #endregion

        #region ctor
        public CableStatisticsTotal (Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository) {

            Invalidate.WhenTargetObject(Project.CableStatisticsAc).ChangesAnyProperty();
            Invalidate.WhenTargetObject(Project.CableStatisticsDc).ChangesAnyProperty();
        }

        #endregion

        #region overrides
        public override void CalculateResultSet() {

            // Init output
            resultCables = new List<CableQuantity>();
            // The fields are reset on every run, so a source that has become invalid leaves
            // nothing of an earlier result.
            resultLength = 0;

            // Merge AC results
            if (Project.CableStatisticsAc.AllValuesValid()) {
                resultLength += Project.CableStatisticsAc.TotalLength.Value;
                resultCables = CableStatistics.MergeQuantities(resultCables, Project.CableStatisticsAc.Cables);
            }

            // Merge DC results
            if (Project.CableStatisticsDc.AllValuesValid()) {
                resultLength += Project.CableStatisticsDc.TotalLength.Value;
                resultCables = CableStatistics.MergeQuantities(resultCables, Project.CableStatisticsDc.Cables);
            }
        }

        public override bool IsSourceSetValid() {
            // One valid side is enough, so a total can come from AC or DC alone.
            return Project.CableStatisticsAc.AllValuesValid() ||
                Project.CableStatisticsDc.AllValuesValid();
        }

        protected override bool RequiresCalculationInternal() {
            return !Project.CableStatisticsTotal.AllValuesValid();
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(Project.CableStatisticsTotal, x => x.Cables, resultCables);
            ChangeEmitter.Add(Project.CableStatisticsTotal, x => x.TotalLength, resultLength);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull(Project.CableStatisticsTotal, x => x.Cables);
            ChangeEmitter.AddSetNull(Project.CableStatisticsTotal, x => x.TotalLength);
            ChangeEmitter.Flush();
        }
        #endregion
    }
}
