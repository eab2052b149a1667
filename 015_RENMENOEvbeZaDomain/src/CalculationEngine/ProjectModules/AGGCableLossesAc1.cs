/*
 * Project-level calculation module that aggregates the first AC cable-loss section of every
 * qualifying subinstallation into the project's own CableLossesAc1 values. The constructor
 * registers which project, subproject, subinstallation and cable-loss changes invalidate the
 * result. CalculateResultSet stores its outcome in the result field, and ApplyResultInternal reads
 * that field back, so applying depends on a calculation having run first.
 * InvalidateResultSetInternal clears the same four outputs.
 */
using System.Linq;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class AGGCableLossesAc1 : AbstractProjectModule
    {
        #region Constructor

        public AGGCableLossesAc1(Project project, ICalculationResourceProvider resources,
            IManagedEntityRepository repository) : base(project, resources, repository)
        {
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.SupportsCableLossesAc);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.HasACSubDistribution);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
            Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.Subinstallations);
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Project).ChangesItsProperty(x => x.InverterCount);
            // Only CableLosses objects reached through a subinstallation's CableLossesAc1 trigger
            // here, and any property change on them counts.
            Invalidate.WhenAnyObjectOfType<CableLosses>().ThatIsPartOf(Project).AndDeclaredAs<Subinstallation>(x => x.CableLossesAc1).ChangesAnyProperty();
        }

        #endregion

        #region Overrides of AbstractProjectModule

        private CableCalculationData result;

        public override void CalculateResultSet()
        {
            // Uses the same filter as IsSourceSetValid. The two Select calls enumerate the same
            // filtered sequence, giving arrays in matching order, so the loss data and inverter
            // count at each index belong to one subinstallation.
            var subInsts = Subinstallations.Where(x => x.CableLossesAc1.AllValuesValidForAggregation() && x.InverterCount.HasValue);
            result = CableCalculations.CalculateTotalAC1Result(subInsts.Select(x => x.CableLossesAc1.AsCalculationData()).ToArray(), subInsts.Select(x => x.InverterCount.Value).ToArray(), Project.HasACSubDistribution);
        }

        public override bool IsSourceSetValid()
        {
            if(!Project.SupportsCableLossesAc)
                return false;

            return Subinstallations.Any(x => x.CableLossesAc1.AllValuesValidForAggregation() && x.InverterCount.HasValue);
        }

        protected override bool RequiresCalculationInternal()
        {
            // Calculation is requested only while the project's aggregated values are not all
            // valid; once ApplyResultInternal has filled them, no recalculation is requested until
            // they are invalidated.
            return !Project.CableLossesAc1.AllValuesValidForAggregation();
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Project.CableLossesAc1, x => x.PowerLossAbsolute, result.TotalPowerLoss);
            ChangeEmitter.Add(Project.CableLossesAc1, x => x.PowerLossRelative, result.RelativePowerLoss);
            ChangeEmitter.Add(Project.CableLossesAc1, x => x.PowerOnCable, result.ReferencePower);
            ChangeEmitter.Add(Project.CableLossesAc1, x => x.PowerLossState, result.PowerLossCheck);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Project.CableLossesAc1, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull(Project.CableLossesAc1, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull(Project.CableLossesAc1, x => x.PowerOnCable);
            // PowerLossState is not nulled but reset to the indifferent check, so after
            // invalidation it holds a neutral check value rather than null.
            ChangeEmitter.Add(Project.CableLossesAc1, x => x.PowerLossState, Check.CHECK_INDIFFERENT);
            ChangeEmitter.Flush();
        }

        #endregion
    }
}
