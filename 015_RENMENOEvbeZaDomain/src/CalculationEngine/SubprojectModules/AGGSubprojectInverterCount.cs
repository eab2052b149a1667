/*
 * Sums the InverterCount of a subproject's subinstallations into Subproject.InverterCount. The sum
 * is redone when the Subinstallations list changes or when one of its subinstallations changes its
 * InverterCount. Because AGGProjectInverterCount watches Subproject.InverterCount, each value
 * written or cleared here also invalidates the project-level sum.
 */
using System;
using System.Linq;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules {
#region Classes
    public class AGGSubprojectInverterCount : AbstractSubprojectModule
    {
        private int result;

        #region Constructor
        public AGGSubprojectInverterCount(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base (subproject, resources, repository) {

            this.Invalidate.WhenTargetObject<Subproject>(subproject).ChangesItsProperty(x => x.Subinstallations);
            this.Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(subproject).ChangesItsProperty(x => x.InverterCount);
        }
        #endregion

        public override void CalculateResultSet()
        {
            // Subinstallations without a count are skipped; counts 4, null and 1 give 5.
            this.result = this.Subproject.Subinstallations.Where(x => x.InverterCount.HasValue).Sum(x => x.InverterCount.Value);
        }

        public override bool IsSourceSetValid() {
            // Without any counted subinstallation, nothing is summed.
            return this.Subproject.Subinstallations.Where(x => x.InverterCount.HasValue).Count() > 0;
        }

        protected override bool RequiresCalculationInternal() {
            // A value is due only while the subproject has no InverterCount; invalidation clears
            // it and makes it due again.
            return Subproject.InverterCount == null;
        }
        protected override void ApplyResultInternal(){
            // The value is queued and then emitted by Flush.
            this.ChangeEmitter.Add(Subproject, x => x.InverterCount, result);
            this.ChangeEmitter.Flush();
        }
        protected override void InvalidateResultSetInternal(){
            // Writing null here is what lets the project-level total be invalidated as well.
            this.ChangeEmitter.AddSetNull(Subproject, x => x.InverterCount);
            this.ChangeEmitter.Flush();
        }
    }
#endregion
}
