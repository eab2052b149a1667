/*
 * Derives which of the project's three AC phases carry power and how many, storing the list and
 * its count on the project. Any change to the three phase power properties invalidates the result.
 */
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules {
    public class MiscProjectUsedAcPhases : AbstractProjectModule {
        // ********* RESULT VALUES ********

        private int[] result;

        // *********CONSTRUCTOR *********


        public MiscProjectUsedAcPhases(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository) :
            base(project, resources, repository) {
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.ACPhase1Power);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.ACPhase2Power);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.ACPhase3Power);
        }

        // ********* METHODS ********

        public override void CalculateResultSet() {
            // Phases are tested in order 1, 2, 3, so the array is ascending; e.g. powers 3.0, null
            // and 2.5 give [1, 3] with a count of 2.
            LinkedList<int> usedAcPhases = new LinkedList<int>();
            // A null power counts as 0, so unset, zero or negative phases are all left out.
            if ((Project.ACPhase1Power ?? 0) > 0) {
                usedAcPhases.AddLast(1);
            }
            if ((Project.ACPhase2Power ?? 0) > 0) {
                usedAcPhases.AddLast(2);
            }
            if ((Project.ACPhase3Power ?? 0) > 0) {
                usedAcPhases.AddLast(3);
            }
            result = usedAcPhases.ToArray();
        }

        public override bool IsSourceSetValid() {
            // No input can be missing, since nulls are handled above; with no powered phase the
            // result is an empty array and a count of 0.
            return true;
        }

        protected override bool RequiresCalculationInternal() {
            // Only the array is checked; NumberOfUsedAcPhases is always written alongside it.
            return Project.UsedAcPhases == null;
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(Project, x => x.UsedAcPhases, this.result);
            ChangeEmitter.Add(Project, x => x.NumberOfUsedAcPhases, result.Length);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull<Project, int[]>(Project, x => x.UsedAcPhases);
            ChangeEmitter.AddSetNull<Project, int?>(Project, x => x.NumberOfUsedAcPhases);
            ChangeEmitter.Flush();
        }
    }
}
