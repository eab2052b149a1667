/*
 * Sums YearlyEnergyYield over a project's subprojects and writes the total to the project's
 * YearlyEnergyYield. The total is cleared when the subproject list or any subproject's yield
 * changes.
 */
using System.Linq;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class AGGProjectYearlyEnergyYield : AbstractProjectModule
    {
        private double result;

        public AGGProjectYearlyEnergyYield(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
            Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.YearlyEnergyYield);
        }

        public override void CalculateResultSet()
        {
            // Subprojects without a yield are skipped: 1200, null and 800 give 2000.
            result = Subprojects.Where(x => x.YearlyEnergyYield.HasValue).Sum(x => x.YearlyEnergyYield.Value);
        }

        public override bool IsSourceSetValid()
        {
            // Valid only when at least one subproject has a yield; a project with none, or with no
            // subprojects, fails this check.
            return Subprojects.Where(x => x.YearlyEnergyYield.HasValue).Count() > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            // A new run is needed only while the project total is null.
            return !Project.YearlyEnergyYield.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Emit(Project, x => x.YearlyEnergyYield, result);
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull(Project, x => x.YearlyEnergyYield);
        }
    }
}
