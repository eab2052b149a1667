/*
 * Aggregates the AC1 cable statistics of every subinstallation into the project's own
 * CableStatisticsAc1. The constructor lists what invalidates the result: a change to the project's
 * SupportsCableLossesAc or Subprojects, a subproject's Subinstallations list, or any property of a
 * CableStatistics held as a subinstallation's CableStatisticsAc1. CalculateResultSet merges the
 * valid entries into two fields, and ApplyResultInternal writes those to the project through
 * ChangeEmitter. InvalidateResultSetInternal sets both project values to null.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class AGGCableStatisticsAc1 : AbstractProjectModule
    {
        public AGGCableStatisticsAc1(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository) : base(project, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Project)
                .ChangesItsProperty(x => x.SupportsCableLossesAc);

            Invalidate
                .WhenTargetObject(Project)
                .ChangesItsProperty(x => x.Subprojects);

            Invalidate
                .WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(Project)
                .ChangesItsProperty(x => x.Subinstallations);

            Invalidate
                .WhenAnyObjectOfType<CableStatistics>()
                .ThatIsPartOf(Project)
                .AndDeclaredAs<Subinstallation>(x => x.CableStatisticsAc1)
                .ChangesAnyProperty();
        }

        IList<CableQuantity> resultCables;
        double resultLength;

        public override void CalculateResultSet()
        {
            // Only subinstallation statistics whose AllValuesValid holds take part.
            var cableStats = Subinstallations.Where(y => y.CableStatisticsAc1.AllValuesValid()).Select(x => x.CableStatisticsAc1).ToList();

            // Aggregate without a seed throws on an empty list, and IsSourceSetValid is true only
            // when at least one valid entry exists. The lists are merged pairwise with
            // CableStatistics.MergeQuantities, and the result is wrapped read-only.
            resultCables =
                cableStats.Select(x => x.Cables).Aggregate((x1, x2) => CableStatistics.MergeQuantities(x1, x2)).ToList().AsReadOnly();

            resultLength = resultCables.Sum(x => x.Length);
        }

        public override bool IsSourceSetValid()
        {
            return Subinstallations.Any(x => x.CableStatisticsAc1.AllValuesValid()) && 
                   Project.SupportsCableLossesAc;
        }

        protected override bool RequiresCalculationInternal()
        {
            // The project total is recalculated whenever its own statistics are not all valid.
            return !Project.CableStatisticsAc1.AllValuesValid();
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Project.CableStatisticsAc1, x => x.Cables, resultCables);
            ChangeEmitter.Add(Project.CableStatisticsAc1, x => x.TotalLength, resultLength);

            // Both values are queued first and then flushed together.
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Project.CableStatisticsAc1, x => x.Cables);
            ChangeEmitter.AddSetNull(Project.CableStatisticsAc1, x => x.TotalLength);

            ChangeEmitter.Flush();
        }
    }
}
