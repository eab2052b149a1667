/*
 * Combines the project's DC and AC cable losses into its total cable losses.
 * CableCalculations.CalculateTotalResult works from both loss objects and from whether the project
 * has an AC sub-distribution. ApplyResultInternal copies its four outputs onto CableLossesTotal,
 * and InvalidateResultSetInternal clears them.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class CableLossesTotal : AbstractProjectModule
    {
        private CableCalculationData result;

        public CableLossesTotal(
            Project project,
            ICalculationResourceProvider resources,
            IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            // Any property change on either the DC or the AC loss object invalidates the total.
            Invalidate.WhenTargetObject(Project.CableLossesDc).ChangesAnyProperty();
            Invalidate.WhenTargetObject(Project.CableLossesAc).ChangesAnyProperty();
        }

        public override void CalculateResultSet()
        {
            // The result object is cached here and only read later, in ApplyResultInternal.
            result = CableCalculations.CalculateTotalResult(
                Project.CableLossesDc.AsCalculationData(),
                Project.CableLossesAc.AsCalculationData(),
                Project.HasACSubDistribution);
        }

        public override bool IsSourceSetValid()
        {
            // Either side being fully valid is enough, so a calculation can start when only one of
            // DC or AC is complete.
            return Project.CableLossesAc.AllValuesValidForAggregation()
                || Project.CableLossesDc.AllValuesValidForAggregation();
        }

        protected override bool RequiresCalculationInternal()
        {
            // Recalculation is needed until the total holds a full set of values valid for
            // aggregation.
            return !Project.CableLossesTotal.AllValuesValidForAggregation();
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Project.CableLossesTotal, x => x.PowerLossAbsolute, result.TotalPowerLoss);
            ChangeEmitter.Add(Project.CableLossesTotal, x => x.PowerLossRelative, result.RelativePowerLoss);
            ChangeEmitter.Add(Project.CableLossesTotal, x => x.PowerOnCable, result.ReferencePower);
            ChangeEmitter.Add(Project.CableLossesTotal, x => x.PowerLossState, result.PowerLossCheck);

            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Project.CableLossesTotal, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull(Project.CableLossesTotal, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull(Project.CableLossesTotal, x => x.PowerOnCable);
            // The three power values are set to null, but the check state is set to
            // CHECK_INDIFFERENT instead.
            ChangeEmitter.Add(Project.CableLossesTotal, x => x.PowerLossState, Check.CHECK_INDIFFERENT);

            ChangeEmitter.Flush();
        }
    }
}
