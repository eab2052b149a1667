/*
 * Sums, timestep by timestep, the simulation results of the subinstallations that have results
 * into one project-wide series. CalculateResultSet caches the summed array. ApplyResultInternal
 * emits it onto Project.TotalTimestepSimulationResults, and invalidation sets that property to
 * null.
 */
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class TSSimulationResults : AbstractProjectModule
    {
        private double[] results;

        public TSSimulationResults(
            Project project,
            ICalculationResourceProvider resources,
            IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
            Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.Subinstallations);
            // A change to the project's subproject list, to any subproject's subinstallations or
            // to any subinstallation's results invalidates the total.
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Project).ChangesItsProperty(x => x.TimestepSimulationResults);
        }

        public override void CalculateResultSet()
        {
            var subinstallations = Subinstallations.Where(subInst => subInst.TimestepSimulationResults != null).ToList();

            // The first subinstallation with results sets the series length. The list is not empty
            // because IsSourceSetValid requires at least one such subinstallation. Every other
            // series is indexed up to this length, so each must be at least as long.
            var numberOfTimesteps = subinstallations[0].TimestepSimulationResults.Length;

            results = new double[numberOfTimesteps];

            for (int i = 0; i < numberOfTimesteps; i++)
            {
                // Example: series [1, 2] and [3, 4] give [4, 6].
                results[i] = subinstallations.Sum(x => x.TimestepSimulationResults[i]);
            }
        }

        public override bool IsSourceSetValid()
        {
            return (Subinstallations.Count() > 0 &&
                (Subinstallations.Any(x => x.TimestepSimulationResults != null)));
        }

        protected override bool RequiresCalculationInternal()
        {
            // Only a null total triggers recalculation, and invalidation produces exactly that.
            return Project.TotalTimestepSimulationResults == null;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Emit(Project, x => x.TotalTimestepSimulationResults, results);
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull(Project, x => x.TotalTimestepSimulationResults);
        }
    }
}
