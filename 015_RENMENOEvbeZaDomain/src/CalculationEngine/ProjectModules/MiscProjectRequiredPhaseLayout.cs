/*
 * Decides two project flags: whether a specific phase layout is required, and whether the
 * tri-phase layout is used. The inputs are the power grid's supported layouts, the project's own
 * tri-phase demand and the highest phase count among the inverters of its subinstallations.
 * Triggers cover the demand flag, the grid, the subproject list, each subproject's
 * subinstallations and each subinstallation's inverter. Both results are written together, but
 * invalidation clears only RequiresSpecificPhaseLayout, which is also the property that
 * RequiresCalculationInternal checks.
 */
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class MiscProjectRequiredPhaseLayout : AbstractProjectModule
    {
        private bool resultSpecificLayoutRequired;
        private bool resultUsesTriPhaseLayout;

        public MiscProjectRequiredPhaseLayout(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Project)
                .ChangesItsProperty(x => x.DemandsTriPhaseLayout);

            Invalidate
                .WhenTargetObject(Project)
                .ChangesItsProperty(x => x.PowerGrid);

            Invalidate
                .WhenTargetObject(Project)
                .ChangesItsProperty(x => x.Subprojects);

            Invalidate
                .WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(Project)
                .ChangesItsProperty(x => x.Subinstallations);

            Invalidate
                .WhenAnyObjectOfType<Subinstallation>()
                .ThatIsPartOf(Project)
                .ChangesItsProperty(x => x.Inverter);
        }

        public override void CalculateResultSet()
        {
            var inverters = Subinstallations.Where(x => x.Inverter != null).Select(x => x.Inverter).ToList();
            
            // With no power grid set, both layouts count as supported, so the grid then forces
            // neither flag.
            bool powerGridSupportsSP = true;
            bool powerGridSupportsTP = true;

            if (Project.PowerGrid != null)
            {
                powerGridSupportsSP = Project.PowerGrid.SupportsSinglePhaseLayout;
                powerGridSupportsTP = Project.PowerGrid.SupportsTriPhaseLayout;
            }

            // Stays 0 when no subinstallation has an inverter, so the three-phase tests below are
            // then false.
            int maxPhasesInstalled = 0;
            if (inverters.Count > 0)
            {
                maxPhasesInstalled = inverters.Max(inverter => inverter.PhasesCount);
            }

            // Specific multi-phase-layout required?
            resultSpecificLayoutRequired = false;
            // A specific layout is required when the grid lacks either layout or any inverter has
            // three phases.
            resultSpecificLayoutRequired |= !powerGridSupportsSP || !powerGridSupportsTP;
            resultSpecificLayoutRequired |= maxPhasesInstalled == 3;

            // Use multi-phase-layout?
            resultUsesTriPhaseLayout = Project.DemandsTriPhaseLayout;
            // The demand is first widened by a grid that lacks single phase, then cancelled by a
            // grid without tri-phase, and finally overridden by any three-phase inverter. Example:
            // demand true on a grid that supports only single phase gives true & false = false,
            // but a three-phase inverter makes it true again.
            resultUsesTriPhaseLayout |= !powerGridSupportsSP;
            resultUsesTriPhaseLayout &= powerGridSupportsTP;
            resultUsesTriPhaseLayout |= maxPhasesInstalled == 3;
        }

        public override bool IsSourceSetValid()
        {
            return true;
        }

        protected override bool RequiresCalculationInternal()
        {
            return Project.RequiresSpecificPhaseLayout.HasValue == false;
        }

        protected override void ApplyResultInternal()
        {
            // Both values are added before a single Flush, so they are emitted as one batch.
            ChangeEmitter.Add(Project, x => x.RequiresSpecificPhaseLayout, resultSpecificLayoutRequired);
            ChangeEmitter.Add(Project, x => x.UsesTriPhaseLayout, resultUsesTriPhaseLayout);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // UsesTriPhaseLayout is not reset here; it keeps its last value until the next apply.
            ChangeEmitter.AddSetNull(Project, x => x.RequiresSpecificPhaseLayout);
            ChangeEmitter.Flush();
        }
    }
}
