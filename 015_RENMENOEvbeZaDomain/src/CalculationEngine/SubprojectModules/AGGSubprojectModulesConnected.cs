/*
 * A subproject module that sums the connected-module counts of the subproject's subinstallations
 * into the subproject's own ModulesTotalConnected. Invalidation is registered both for changes to
 * the subinstallation list and for a count change on any subinstallation that is part of this
 * subproject. CalculateResultSet keeps the sum in a field that ApplyResultInternal writes through
 * the change emitter, and invalidation sets the value to null.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    using System.Linq;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    public class AGGSubprojectModulesConnected : AbstractSubprojectModule
    {
        /// <summary>
        /// Holds the sum between CalculateResultSet and ApplyResultInternal.
        /// </summary>
        private int result;

        /// <summary>
        /// Initializes a new instance of the <see cref="AGGSubprojectModulesConnected"/> class.
        /// </summary>
        /// <param name="subproject">The subproject.</param>
        /// <param name="resources">The resources.</param>
        /// <param name="repository">The repository.</param>
        public AGGSubprojectModulesConnected(
            ProjectEntities.Subproject subproject,
            ICalculationResourceProvider resources,
            IManagedEntityRepository repository)
            : base(subproject, resources, repository)
        {
            Invalidate.WhenTargetObject(this.Subproject)
                .ChangesItsProperty(x => x.Subinstallations);

            Invalidate.WhenAnyObjectOfType<ProjectEntities.Subinstallation>()
                .ThatIsPartOf(this.Subproject)
                .ChangesItsProperty(x => x.ModulesTotalConnected);
        }

        #region implemented abstract members of AbstractSubprojectModule

        public override void CalculateResultSet()
        {
            // Subinstallations without a count are skipped, so counts 4, null and 6 give 10.
            this.result = this.Subproject.Subinstallations
                            .Where(x => x.ModulesTotalConnected.HasValue)
                            .Sum(x => x.ModulesTotalConnected.Value);
        }

        public override bool IsSourceSetValid()
        {
            // At least one subinstallation must have a count, so an empty list or all-null counts
            // never produces a computed 0.
            return this.Subproject.Subinstallations.Count(x => x.ModulesTotalConnected.HasValue) > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            // A calculation is needed only while the subproject has no value. Invalidation resets
            // it to null.
            return !this.Subproject.ModulesTotalConnected.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            this.ChangeEmitter.Add(
                this.Subproject,
                x => x.ModulesTotalConnected,
                this.result);
            this.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // Setting null makes RequiresCalculationInternal true again.
            this.ChangeEmitter.AddSetNull(this.Subproject, x => x.ModulesTotalConnected);
            this.ChangeEmitter.Flush();
        }

        #endregion
    }
}
