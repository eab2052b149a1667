/*
 * A project calculation module that computes location angle values from the project's Location and
 * publishes them as the project's LocationCalculationValues. The constructor registers
 * invalidation for when LocationWeatherData changes. CalculateResultSet keeps its result in a
 * field that ApplyResultInternal later emits, so it must run first.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    using RENMENO.EvbeZa.Domain.CalculationValues;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;
    using RENMENO.EvbeZa.Domain.Calculation;

    internal class TSProjectLocationAngles : AbstractProjectModule
    {
        /// <summary>
        /// Set by CalculateResultSet and read by ApplyResultInternal.
        /// </summary>
        private LocationCalculationValues result;

        public TSProjectLocationAngles(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate.WhenTargetObject(this.Project)
                .ChangesItsProperty(x => x.LocationWeatherData);
        }

        public override bool IsSourceSetValid()
        {
            return this.Project.LocationWeatherData != null;
        }

        public override void CalculateResultSet()
        {
            this.result = TimeStepSimulationCalculations.CalcLocationAngle(this.Project.Location);
        }

        protected override void ApplyResultInternal()
        {
            this.ChangeEmitter.Emit(this.Project, x => x.LocationCalculationValues, this.result);
        }

        protected override bool RequiresCalculationInternal()
        {
            // A result that is already present means there is nothing to do.
            // InvalidateResultSetInternal sets it back to null, which makes this true again.
            return this.Project.LocationCalculationValues == null;
        }

        protected override void InvalidateResultSetInternal()
        {
            // This clears the published value instead of leaving a stale one after a source
            // change.
            this.ChangeEmitter.EmitNull(this.Project, x => x.LocationCalculationValues);
        }
    }
}
