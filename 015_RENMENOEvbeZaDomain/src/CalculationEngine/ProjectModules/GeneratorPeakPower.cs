/*
 * Totals PeakPower over every generator of every subproject and stores it as the project's
 * GeneratorPeakPower. The total is cleared when the subprojects, their generator lists or any
 * generator's peak power change.
 */
using System.Linq;

using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class GeneratorPeakPower : AbstractProjectModule
    {
        private double result;

        public GeneratorPeakPower(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
            Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.Generators);
            Invalidate.WhenAnyObjectOfType<Generator>().ThatIsPartOf(Project).ChangesItsProperty(x => x.PeakPower);
        }

        public override void CalculateResultSet()
        {
            // Generators without PeakPower are skipped: 5.0, null and 3.5 across two subprojects
            // give 8.5.
            result = Subprojects.SelectMany(x => x.Generators).Where(x => x.PeakPower.HasValue).Sum(x => x.PeakPower.Value);
        }

        public override bool IsSourceSetValid()
        {
            // Any subproject makes the source valid, even one with no generators or no peak power
            // values, in which case the sum is 0.
            return Project.Subprojects.Count > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Runs only while GeneratorPeakPower is null.
            return !Project.GeneratorPeakPower.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Project, x => x.GeneratorPeakPower, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Project, x => x.GeneratorPeakPower);
            ChangeEmitter.Flush();
        }
    }
}
