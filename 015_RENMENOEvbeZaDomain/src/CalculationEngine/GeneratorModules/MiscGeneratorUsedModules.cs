/*
 * Counts a generator's used modules by summing ModulesGenTotal over its connected MPP trackers. It
 * writes UsedModules and, when ModuleCount is known, ModulesLeft on the generator. The constructor
 * registers the changes that make the result stale. Invalidation clears both outputs, and a new
 * run is requested while either of them is null.
 */
using System.Linq;

using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{
    public class MiscGeneratorUsedModules : AbstractGeneratorModule
    {
        public int Result { get; private set; }

        public MiscGeneratorUsedModules(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(generator, resources, repository)
        {
            // Recalculation is triggered by a change to the generator's module count or
            // subgenerator list, to a subgenerator's tracker link, or to a connected tracker's
            // module total.
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.ModuleCount);
            Invalidate.WhenTargetObject(Generator).ChangesItsProperty(x => x.Subgenerators);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsPartOf(Generator).ChangesItsProperty(x => x.ConnectedMPPTracker);
            Invalidate.WhenAnyObjectOfType<MPPTracker>().ThatIsMemberOf(ConnectedMppTrackers).ChangesItsProperty(x => x.ModulesGenTotal);
        }

        /// <summary>
        /// Trackers without ModulesGenTotal are skipped rather than counted as zero: totals 10,
        /// null and 14 give 24, and no trackers give 0.
        /// </summary>
        public override void CalculateResultSet()
        {
            // Add the used modules of every connected mppTracker.
            Result = ConnectedMppTrackers.Where(x => x.ModulesGenTotal.HasValue).Sum(x => x.ModulesGenTotal.Value);
        }

        public override bool IsSourceSetValid()
        {
            return Generator.ModuleCount.HasValue;
        }

        /// <summary>
        /// Returns true if either output is null, so clearing just one of them is enough to ask for
        /// a new run.
        /// </summary>
        protected override bool RequiresCalculationInternal()
        {
            return !Generator.UsedModules.HasValue || !Generator.ModulesLeft.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Generator, x => x.UsedModules, Result);
            if (Generator.ModuleCount.HasValue)
            {
                // With ModuleCount 30 and Result 24 this gives 6; nothing bounds it below zero.
                ChangeEmitter.Add(Generator, x => x.ModulesLeft, Generator.ModuleCount - Result);
            }
            // UsedModules is queued even when ModuleCount is unknown, so a flush can carry one
            // change or two.
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Generator, x => x.UsedModules);
            ChangeEmitter.AddSetNull(Generator, x => x.ModulesLeft);
            ChangeEmitter.Flush();
        }

        // For test purposes only
        public static MiscGeneratorUsedModules CreateTestRig(Generator generator)
        {
            return new MiscGeneratorUsedModules(generator);
        }

        /// <summary>
        /// This constructor passes null resources and repository and registers no invalidation
        /// triggers.
        /// </summary>
        private MiscGeneratorUsedModules(Generator generator)
            : base(generator, null, null)
        {
        }
    }
}
