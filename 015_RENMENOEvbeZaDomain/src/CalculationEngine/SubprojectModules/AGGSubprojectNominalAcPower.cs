/*
 * Sums the nominal AC power of the subinstallations in a subproject and stores the total as the
 * subproject's NominalACPower. It recalculates when the subinstallation collection changes, or
 * when PAcNom changes on any subinstallation that belongs to the subproject. The sum is held in a
 * field between CalculateResultSet and ApplyResultInternal.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    public class AGGSubprojectNominalAcPower : AbstractSubprojectModule
    {
        #region members
        private double result;
        #endregion

        #region ctor
        public AGGSubprojectNominalAcPower(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base (subproject, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);

            Invalidate
                .WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x => x.PAcNom);
        }
        #endregion

        #region overrides
        public override void CalculateResultSet()
        {
            // Null values are skipped rather than counted as zero, so PAcNom values of 10, null
            // and 5 give 15.
            result = Subproject.Subinstallations.Where(x => x.PAcNom != null).Sum(x => x.PAcNom.Value);
        }

        public override bool IsSourceSetValid()
        {
            // At least one subinstallation must have a PAcNom, so an empty or all-null collection
            // gives no result rather than 0.
            return Subproject.Subinstallations.Where(x => x.PAcNom != null).Count() > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            return !Subproject.NominalACPower.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subproject, x => x.NominalACPower, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Subproject, x => x.NominalACPower);
            ChangeEmitter.Flush();
        }
        #endregion
    }
}
