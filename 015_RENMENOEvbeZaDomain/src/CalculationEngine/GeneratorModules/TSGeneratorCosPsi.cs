/*
 * Computes the generator's CosPsi series with TimeStepSimulationCalculations.CalcGeneratorAngle,
 * from the project's location values and the generator's orientation and tracking settings. The
 * result is stored in the generator's MPPCalculationValues. The constructor registers the project
 * and generator properties that make the result stale. A calculation is needed while CosPsi is
 * null, and invalidation sets it back to null.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{
    using RENMENO.EvbeZa.Domain.Calculation;
    using RENMENO.EvbeZa.Domain.CalculationValues;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;
    using System;
    using System.Linq.Expressions;

    internal class TSGeneratorCosPsi : AbstractGeneratorModule
    {
        private double[] result;

        public TSGeneratorCosPsi(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository) : base(generator, resources, repository)
        {
            // A change to any of these five properties makes the stored CosPsi series stale.
            Invalidate.WhenTargetObject<Project>(base.Project).ChangesItsProperty((Expression<Func<Project, object>>) (x => x.LocationCalculationValues));
            Invalidate.WhenTargetObject<Generator>(base.Generator).ChangesItsProperty((Expression<Func<Generator, object>>) (x => x.Azimuth));
            Invalidate.WhenTargetObject<Generator>(base.Generator).ChangesItsProperty((Expression<Func<Generator, object>>) (x => x.Inclination));
            Invalidate.WhenTargetObject<Generator>(base.Generator).ChangesItsProperty((Expression<Func<Generator, object>>) (x => x.TrackingAzimuth));
            Invalidate.WhenTargetObject<Generator>(base.Generator).ChangesItsProperty((Expression<Func<Generator, object>>) (x => x.TrackingInclination));
        }

        public override void CalculateResultSet()
        {
            // Azimuth and Inclination are read with .Value, so IsSourceSetValid must hold first;
            // the tracking values are passed as they are.
            this.result = TimeStepSimulationCalculations.CalcGeneratorAngle(base.Project.LocationCalculationValues, base.Generator.Inclination.Value, base.Generator.TrackingInclination, base.Generator.Azimuth.Value, base.Generator.TrackingAzimuth);
        }

        public override bool IsSourceSetValid()
        {
            return (((base.Project.LocationCalculationValues != null) && base.Generator.Azimuth.HasValue) && base.Generator.Inclination.HasValue);
        }

        protected override void ApplyResultInternal()
        {
            base.ChangeEmitter.Add<MPPCalculationValues, double[]>(base.Generator.MPPCalculationValues, x => x.CosPsi, this.result);
            base.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            base.ChangeEmitter.AddSetNull<MPPCalculationValues, double[]>(base.Generator.MPPCalculationValues, x => x.CosPsi);
            base.ChangeEmitter.Flush();
        }

        protected override bool RequiresCalculationInternal()
        {
            // A non-null CosPsi counts as up to date.
            return (base.Generator.MPPCalculationValues.CosPsi == null);
        }
    }
}
