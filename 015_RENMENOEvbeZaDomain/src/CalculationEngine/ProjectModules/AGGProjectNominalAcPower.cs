/*
 * Sums the nominal AC power of a project's subprojects into the project's own NominalACPower, as
 * one calculation module. The constructor registers invalidation when the project's Subprojects
 * list changes or when any subproject of this project changes its NominalACPower. Invalidating
 * emits null for the project value, and a calculation is needed only while that value is null.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    using System.Linq;
    using ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;
    using RENMENO.EvbeZa.Domain.ManagedEntities;

    public class AGGProjectNominalAcPower : AbstractProjectModule
    {
        private double result;

        public AGGProjectNominalAcPower(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate.WhenTargetObject<Project>(this.Project)
                      .ChangesItsProperty(x => x.Subprojects);

            Invalidate.WhenAnyObjectOfType<Subproject>()
                      .ThatIsPartOf(Project)
                      .ChangesItsProperty(x => x.NominalACPower);
        }

        public override void CalculateResultSet()
        {
            // Subprojects without a value are skipped, so values of 10, null and 5 give 15.
            result = Subprojects.Where(x => x.NominalACPower != null).Sum(x => x.NominalACPower.Value);
        }

        public override bool IsSourceSetValid()
        {
            // At least one subproject must carry a value, otherwise there is nothing to sum.
            return Subprojects.Where(x => x.NominalACPower != null).Count() > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            return Project.NominalACPower == null;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Emit<Project, double?>(Project, x => x.NominalACPower, result);
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull<Project, double?>(Project, x => x.NominalACPower);
        }
    }
}
