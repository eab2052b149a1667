/*
 * Sums the InverterCount of the project's subprojects into Project.InverterCount. The sum is
 * redone when the Subprojects list changes or when a subproject of this project changes its
 * InverterCount.
 */
using System;
using System.Linq;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules {
#region Classes
    public class AGGProjectInverterCount : AbstractProjectModule
    {
        private int result;

        #region Constructor
        public AGGProjectInverterCount(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base (project, resources, repository) {

            this.Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.Subprojects);
            this.Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.InverterCount);
        }
        #endregion

        public override void CalculateResultSet()
        {
            // Subprojects without a count are skipped; counts 2, null and 3 give 5.
            this.result = this.Subprojects.Where(x => x.InverterCount.HasValue).Sum(x => x.InverterCount.Value);
        }

        /// <summary>
        /// At least one subproject must carry a count; otherwise no sum is computed.
        /// </summary>
        public override bool IsSourceSetValid() {
            return this.Subprojects.Where(x => x.InverterCount.HasValue).Count() > 0;
        }

        /// <summary>
        /// A value is needed only while Project.InverterCount is null. Invalidation writes null, so
        /// the count becomes due again.
        /// </summary>
        protected override bool RequiresCalculationInternal() {
            return !(Project.InverterCount != null);
        }
        protected override void ApplyResultInternal(){
            // Emits the value at once, unlike the other modules here, which queue it with Add and
            // then Flush.
            ChangeEmitter.Emit(Project, x => x.InverterCount, result);
        }
        protected override void InvalidateResultSetInternal(){
            ChangeEmitter.EmitNull(Project, x => x.InverterCount);
        }
    }
#endregion
}
