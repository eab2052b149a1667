using System.Linq;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Calculation;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    /// <summary>
    /// This module aggregates cable losses dc for all sub installations in a specific project. 
    /// </summary>
    public class AGGCableLossesDc : AbstractProjectModule
    {
        private CableCalculationData result;

        /// <summary>
        /// Initializes a new instance of the <see cref="AGGCableLossesDc"/> class.
        /// </summary>
        /// <param name="project">The target project.</param>
        /// <param name="resources">A resource provider.</param>
        /// <param name="repository">A managed entity repository.</param>
        public AGGCableLossesDc(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base (project, resources, repository)
        {
            // Any change to the flag, the subproject list, subinstallation membership, inverter
            // counts or a subinstallation's DC cable losses makes the stored totals stale.
            Invalidate.WhenTargetObject<Project>(Project)
                .ChangesItsProperty(x => x.SupportsCableLossesDc);
            Invalidate.WhenTargetObject<Project>(Project)
                .ChangesItsProperty(x => x.Subprojects);
            Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project)
                .ChangesItsProperty(x => x.Subinstallations);
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Project)
                .ChangesItsProperty(x => x.InverterCount);
            Invalidate.WhenAnyObjectOfType<CableLosses>().ThatIsPartOf(Project)
                .AndDeclaredAs<Subinstallation>(x => x.CableLossesDc)
                .ChangesAnyProperty();
        }

        /// <summary>
        /// Calculates the result set and stores the results internally.
        /// </summary>
        public override void CalculateResultSet()
        {
            // The same filter must gate both arrays below so the loss data and inverter counts
            // stay aligned index by index; a subinstallation with a null inverter count is dropped
            // entirely rather than counted as zero.
            var validSubinstallations = Subinstallations.Where(x => x.CableLossesDc.AllValuesValidForAggregation() && x.InverterCount != null);
            // The query is enumerated twice, once per array, so both arrays are built from the
            // same filtered sequence in the same order.
            result = Calculation.CableCalculations.CalculateTotalDCResult(
                validSubinstallations.Select(x => x.CableLossesDc.AsCalculationData()).ToArray(),
                validSubinstallations.Select(x => x.InverterCount.Value).ToArray()
            );
        }

        /// <summary>
        /// Determines whether the underlying sub installations are valid for calculation.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if at least one subinstallations is valid for calculation; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsSourceSetValid()
        {
            // Mirrors the filter in CalculateResultSet, so a calculation only runs when at least
            // one subinstallation would contribute; if no subinstallation passes, the aggregate is
            // not calculated.
            return Project.SupportsCableLossesDc && Subinstallations.Any(x => x.CableLossesDc.AllValuesValidForAggregation() && x.InverterCount != null);
        }

        /// <summary>
        /// Determines if the calculation style class is prepared to calculate
        /// the result set based on the comments of the specified change set.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the calculator can calculate the source set's result set;
        ///   otherwise, <c>false</c>.
        /// </returns>
        protected override bool RequiresCalculationInternal()
        {
            // Recalculation is needed whenever the project-level totals are not all valid for
            // aggregation, for example after InvalidateResultSetInternal has cleared them.
            return !Project.CableLossesDc.AllValuesValidForAggregation();
        }

        /// <summary>
        /// Applies the results of the calculation.
        /// </summary>
        protected override void ApplyResultInternal()
        {
            // All four values are queued first and written together by Flush, so the project never
            // shows a partial result.
            ChangeEmitter.Add(Project.CableLossesDc, x => x.PowerLossAbsolute, result.TotalPowerLoss);
            ChangeEmitter.Add(Project.CableLossesDc, x => x.PowerLossRelative, result.RelativePowerLoss);
            ChangeEmitter.Add(Project.CableLossesDc, x => x.PowerOnCable, result.ReferencePower);
            ChangeEmitter.Add(Project.CableLossesDc, x => x.PowerLossState, result.PowerLossCheck);
            ChangeEmitter.Flush();
        }

        /// <summary>
        /// Invalidates the results set.
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            // Invalidation clears the three power values and sets the check to indifferent instead
            // of clearing it, so the state always holds a defined check value.
            ChangeEmitter.AddSetNull(Project.CableLossesDc, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull(Project.CableLossesDc, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull(Project.CableLossesDc, x => x.PowerOnCable);
            ChangeEmitter.Add(Project.CableLossesDc, x => x.PowerLossState, Check.CHECK_INDIFFERENT);
            ChangeEmitter.Flush();
        }
    }
}
