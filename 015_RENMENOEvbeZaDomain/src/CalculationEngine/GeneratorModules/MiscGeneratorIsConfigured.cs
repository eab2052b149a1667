/*
 * Keeps a generator's IsConfigured flag in step with whether a PV module is assigned to it, and
 * caches the outcome in a nullable field. The constructor registers six generator properties whose
 * changes trigger invalidation. Invalidation emits false and clears the cache, which makes
 * RequiresCalculationInternal report that work is due. ApplyResultInternal reads result.Value, so
 * CalculateResultSet must have run since the last invalidation.
 */
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{
    internal class MiscGeneratorIsConfigured : AbstractGeneratorModule
    {
        /// <summary>
        /// Null means no value has been calculated since construction or the last invalidation.
        /// </summary>
        private bool? result;

        public MiscGeneratorIsConfigured(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(generator, resources, repository)
        {
            // Only PvModule is read by the calculation, but a change to any of these six
            // properties also clears the cached flag.
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.Azimuth);
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.Inclination);
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.TrackingAzimuth);
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.TrackingInclination);
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.Installation);
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.PvModule);
        }

        public override void CalculateResultSet()
        {
            // A generator counts as configured once any PV module is set, whatever its orientation
            // or installation.
            result = Generator.PvModule != null;
        }

        public override bool IsSourceSetValid()
        {
            // There are no source preconditions, so a calculation is never blocked.
            return true;
        }

        protected override bool RequiresCalculationInternal()
        {
            return !result.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            // Reading result.Value throws InvalidOperationException if the cache is null.
            ChangeEmitter.Add<Generator, bool>(Generator, x => x.IsConfigured, result.Value);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // False is published before the cache is cleared, so IsConfigured reads as not
            // configured until the next calculation.
            ChangeEmitter.Add<Generator, bool>(Generator, x => x.IsConfigured, false);
            ChangeEmitter.Flush();
            result = null;
        }
    }
}
