/*
 * Sums the ModulesTotalConnected counts of a project's subprojects into the project's own
 * ModulesTotalConnected. Subprojects without a value are skipped, so counts of 10, null and 5 give
 * 15. The value is recomputed when the subproject list changes or when any subproject of this
 * project changes its count. If no subproject has a value, the source set is invalid and no total
 * is produced.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Calculation;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class AGGProjectModulesConnected : AbstractProjectModule
    {

        private int result;


        public AGGProjectModulesConnected(Project project,
            ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Project)
                .ChangesItsProperty(x => x.Subprojects);
            // Limited to subprojects belonging to this project, so edits in other projects do not
            // clear this total.
            Invalidate
                .WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(Project)
                .ChangesItsProperty(x => x.ModulesTotalConnected);
        }

        public override void CalculateResultSet()
        {
            // Filtering before Sum keeps .Value from being read on a subproject whose count is
            // null.
            result = Subprojects
                .Where(x => x.ModulesTotalConnected.HasValue)
                .Sum(x => x.ModulesTotalConnected.Value);
        }

        public override bool IsSourceSetValid()
        {
            // Requiring at least one valued subproject stops an empty or all-null list from
            // producing a total of 0.
            return Subprojects.Where(x => x.ModulesTotalConnected.HasValue).Count() > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            return Project.ModulesTotalConnected == null;
        }

        protected override void ApplyResultInternal()
        {
            // Emit publishes directly, without the Add and Flush pair used elsewhere.
            ChangeEmitter.Emit(Project, x => x.ModulesTotalConnected, result);
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull(Project, x => x.ModulesTotalConnected);
        }


    }
}
