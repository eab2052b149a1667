/*
 * Sums the absolute cable losses of the project's subprojects into the project's
 * CableLossesFromYield and derives their share of yield plus losses. The constructor registers the
 * changes that invalidate the result. CalculateResultSet caches the sum and the ratio in two
 * fields. ApplyResultInternal emits them onto the project, and InvalidateResultSetInternal sets
 * both to null.
 */
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class AGGProjectCableLossesFromYield : AbstractProjectModule
    {
        private double resultAbs;
        private double resultRel;

        public AGGProjectCableLossesFromYield(
            Project project,
            ICalculationResourceProvider resources,
            IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            // A change to the project's yield or subproject list, to any subproject's
            // subinstallations, or to the absolute loss of a subproject's CableLossesFromYield
            // invalidates the result.
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.YearlyEnergyYield);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
            Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.Subinstallations);
            Invalidate.WhenAnyObjectOfType<CableLosses>().ThatIsPartOf(Project)
                .AndDeclaredAs<Subproject>(x => x.CableLossesFromYield)
                .ChangesItsProperty(x => x.PowerLossAbsolute);
        }

        public override void CalculateResultSet()
        {
            // Subprojects whose absolute loss has no value are skipped, not counted as zero.
            resultAbs = Subprojects
                .Where(x => x.CableLossesFromYield.PowerLossAbsolute.HasValue)
                .Sum(x => x.CableLossesFromYield.PowerLossAbsolute.Value);

            // Example: a yield of 9500 and losses of 500 give 500 / (9500 + 500) = 0.05.
            // YearlyEnergyYield.Value is read directly, so this relies on IsSourceSetValid having
            // confirmed it has a value.
            resultRel = resultAbs / (Project.YearlyEnergyYield.Value + resultAbs);
        }

        public override bool IsSourceSetValid()
        {
            if (Project.YearlyEnergyYield.HasValue)
            {
                // At least one subproject must carry a loss value, so the sum never runs over an
                // empty set.
                return Subprojects.Where(x => x.CableLossesFromYield.PowerLossAbsolute.HasValue).Count() > 0;
            }

            return false;
        }

        protected override bool RequiresCalculationInternal()
        {
            // A calculation is needed while either project output is null, as it is after
            // InvalidateResultSetInternal.
            return !Project.CableLossesFromYield.PowerLossAbsolute.HasValue ||
                   !Project.CableLossesFromYield.PowerLossRelative.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Project.CableLossesFromYield, x => x.PowerLossAbsolute, resultAbs);
            ChangeEmitter.Add(Project.CableLossesFromYield, x => x.PowerLossRelative, resultRel);

            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Project.CableLossesFromYield, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull(Project.CableLossesFromYield, x => x.PowerLossRelative);

            ChangeEmitter.Flush();
        }
    }
}
