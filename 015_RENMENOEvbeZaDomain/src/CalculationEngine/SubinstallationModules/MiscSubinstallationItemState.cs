/*
 * Derives a subinstallation's item state from whether an inverter is chosen, whether any
 * subgenerators are connected, and whether its evaluation messages include warnings or errors.
 * Starting from Undefined, candidate states are merged into the result one after another through
 * PriorizeWith. Triggers re-run the module when the messages, the inverter, the tracker list or
 * any tracker's connected subgenerator change. The result is written as SubinstallationState.
 * Invalidation resets it to Undefined, the value RequiresCalculationInternal looks for.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectState;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    public class MiscSubinstallationItemState : AbstractSubinstallationModule
    {
        private IProjectItemStateContainer result;

        public MiscSubinstallationItemState(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.EvaluationMessages);

            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.Inverter);

            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.MPPTrackers);

            Invalidate
                .WhenAnyObjectOfType<MPPTracker>()
                .ThatIsPartOf(Subinstallation)
                .ChangesItsProperty(x => x.ConnectedSubgenerator);
        }

        public override void CalculateResultSet()
        {
            result = ProjectItemStateContainer.Undefined();

            if (Subinstallation.Inverter == null)
            {
                // The argument is the message key for a missing inverter.
                result = result.PriorizeWith(ProjectItemStateContainer.InProgress("KeinWechselrichterausgewählt"));
            }

            // With no connected subgenerators the candidate is InProgress without a message;
            // otherwise it is Finished.
            if (ConnectedSubgenerators.Count() == 0)
            {
                result = result.PriorizeWith(ProjectItemStateContainer.InProgress());
            }
            else
            {
                result = result.PriorizeWith(ProjectItemStateContainer.Finished());
            }

            if (Subinstallation.EvaluationMessages.Any(x => x.Type == MessageType.Warning))
            {
                // The warning carries the message of the state merged so far rather than a new
                // text.
                result = result.PriorizeWith(ProjectItemStateContainer.Warning(result.Message));
            }

            if (Subinstallation.EvaluationMessages.Any(x => x.Type == MessageType.Error))
            {
                // Checked after warnings, so its message is taken from the result after any
                // warning merge.
                result = result.PriorizeWith(ProjectItemStateContainer.Error(result.Message));
            }
        }

        public override bool IsSourceSetValid()
        {
            return true;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Only an Undefined state triggers recalculation, which is why invalidation writes
            // Undefined rather than null.
            return Subinstallation.SubinstallationState.State == ProjectItemState.Undefined;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subinstallation, x => x.SubinstallationState, result);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.Add(Subinstallation, x => x.SubinstallationState, ProjectItemStateContainer.Undefined());
            ChangeEmitter.Flush();
        }
    }
}
