/*
 * Derives the overall project state by folding every subproject state, then any warning or
 * violation messages, into a running container through PriorizeWith, starting from Finished. A
 * project without subprojects is combined with InProgress instead. The result is stored as
 * ProjectState, and invalidation resets it to Undefined, which triggers recalculation.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class MiscProjectItemState : AbstractProjectModule
    {
        private IProjectItemStateContainer result;

        public MiscProjectItemState(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.EvaluationMessages);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
            // Only subprojects that are part of this project trigger invalidation.
            Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.SubprojectState);
        }

        public override void CalculateResultSet()
        {
            result = ProjectItemStateContainer.Finished();

            // With no subprojects the loop would leave Finished untouched, so InProgress is folded
            // in instead.
            if (this.Subprojects.Count() > 0)
            {
                foreach (Subproject sp in this.Subprojects)
                {
                    // PriorizeWith returns a combined container; the cast narrows it back to the
                    // stored interface type.
                    result = (IProjectItemStateContainer)result.PriorizeWith(sp.SubprojectState);
                }
            }
            else
            {
                result = (IProjectItemStateContainer)result.PriorizeWith(ProjectItemStateContainer.InProgress());
            }
            

            // Warnings are folded in before violations, so Error is combined last.
            if (Project.EvaluationMessages.Any(x => x.Type == MessageType.Warning))
            {
                result = (IProjectItemStateContainer)result.PriorizeWith(ProjectItemStateContainer.Warning());
            }

            if (Project.EvaluationMessages.Any(x => x.Type == MessageType.Violation))
            {
                result = (IProjectItemStateContainer)result.PriorizeWith(ProjectItemStateContainer.Error());
            }
        }

        public override bool IsSourceSetValid()
        {
            // With no subprojects All returns true, so calculation proceeds and reaches the
            // InProgress branch.
            return Subprojects.All(x => x.SubprojectState.State != ProjectItemState.Undefined);
        }

        protected override bool RequiresCalculationInternal()
        {
            // Undefined is the value InvalidateResultSetInternal writes, so it marks the state as
            // stale.
            return Project.ProjectState.State == ProjectItemState.Undefined;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Project, x => x.ProjectState, result);

            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.Add(Project, x => x.ProjectState, ProjectItemStateContainer.Undefined());

            ChangeEmitter.Flush();
         }
    }
}
