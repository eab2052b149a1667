/*
 * Computes a project's effective AC power as the sum over non-virtual subprojects that have a
 * value, and its ratio to the generator peak power. The constructor registers invalidation on the
 * peak power, on the subproject list and on any subproject's effective AC power. Both results are
 * kept in fields between CalculateResultSet and ApplyResultInternal.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    using System.Linq;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    public class AGGEffectiveAcPower : AbstractProjectModule
    {
        private double resultAbsolute;

        private double resultRelative;

        public AGGEffectiveAcPower(RENMENO.EvbeZa.Domain.ProjectEntities.Project project, ICalculationResourceProvider resources, RENMENO.EvbeZa.Domain.ManagedEntities.IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            this.Invalidate.WhenTargetObject(this.Project).ChangesItsProperty(x => x.GeneratorPeakPower);
            this.Invalidate.WhenTargetObject(this.Project).ChangesItsProperty(x => x.Subprojects);
            this.Invalidate.WhenAnyObjectOfType<ProjectEntities.Subproject>().ThatIsPartOf(this.Project).ChangesItsProperty(x => x.EffectiveACPower);
        }

        public override void CalculateResultSet()
        {
            // Subprojects without a value are skipped: values 40, 60 and null give 100.
            this.resultAbsolute = this.Subprojects.Where(x => x.EffectiveACPower != null).Sum(x => x.EffectiveACPower.Value);
            // With a peak power of 200, the sum of 100 gives a ratio of 0.5; IsSourceSetValid
            // ensures the peak power has a value.
            this.resultRelative = this.resultAbsolute / this.Project.GeneratorPeakPower.Value;
        }

        public override bool IsSourceSetValid()
        {
            return this.Subprojects.Any(x => x.EffectiveACPower != null) && this.Project.GeneratorPeakPower != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // A recalculation is needed only while either output is still unset.
            return this.Project.EffectivePowerRatio == null || this.Project.EffectiveACPower == null;
        }

        protected override void ApplyResultInternal()
        {
            this.ChangeEmitter.Add(this.Project, x => x.EffectivePowerRatio, this.resultRelative);
            this.ChangeEmitter.Add(this.Project, x => x.EffectiveACPower, this.resultAbsolute);
            // Both outputs are queued first and then flushed together.
            this.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            this.ChangeEmitter.AddSetNull(this.Project, x => x.EffectivePowerRatio);
            this.ChangeEmitter.AddSetNull(this.Project, x => x.EffectiveACPower);
            this.ChangeEmitter.Flush();
        }
    }
}
