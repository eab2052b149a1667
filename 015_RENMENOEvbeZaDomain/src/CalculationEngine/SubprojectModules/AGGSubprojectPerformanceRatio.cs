/*
 * Averages the performance ratio over a subproject's subinstallations and stores the result in the
 * subproject's own PerformanceRatio. The average is recomputed only while that value is null.
 * Invalidation nulls it again whenever the subinstallation list or any member's ratio changes.
 */
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    /// <summary>
    /// Agreggat für die Performance Ratio eines Subprojekts.
    /// </summary>
    public class AGGSubprojectPerformanceRatio : AbstractSubprojectModule
    {
        double result;

        public AGGSubprojectPerformanceRatio(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subproject, resources, repository)
        {
            // Invalidate PerformanceRatio if something did change which is relevant for the calculation of "Agg.15"
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);
            // A ratio change on any subinstallation of this subproject makes the stored average
            // stale.
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x => x.PerformanceRatio);
        }

        public override void CalculateResultSet()
        {
            // This is the arithmetic mean over subinstallations that have a value, and those
            // without one are left out of both sum and count. For example, ratios 0.8, null and
            // 0.9 give 1.7 / 2 = 0.85. A count of zero is excluded by IsSourceSetValid, which
            // requires at least one value.
            result =
                (Subproject.Subinstallations
                  .Where(x => x.PerformanceRatio.HasValue)
                  .Sum(x => x.PerformanceRatio.Value))
                  / Subproject.Subinstallations.Count(x => x.PerformanceRatio.HasValue);
        }

        public override bool IsSourceSetValid()
        {
            return Subproject.Subinstallations.Where(x => x.PerformanceRatio.HasValue).Count() > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            //Wenn der Wert schon gesetzt ist, muss er nicht erneut berechnet werden.
            return !Subproject.PerformanceRatio.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            // The mean is written through the change emitter and flushed at once.
            ChangeEmitter.Add(Subproject, x => x.PerformanceRatio, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Subproject, x => x.PerformanceRatio);
            ChangeEmitter.Flush();
        }
    }

}
