using System;
using System.Linq;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectState;
using Message = RENMENO.EvbeZa.Domain.ProjectRules.Evaluation.EvaluationMessage;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{
    /// <summary>
    /// Calculates the status of a project item which will be the worst found in configuration and item messages
    /// </summary>
    public class MiscGeneratorItemState : AbstractGeneratorModule
    {
        /// <summary>
        /// Result set of this calculation unit
        /// </summary>
        IProjectItemStateContainer result;

        /// <summary>
        /// Both registrations point to the same invalidation, so a change to the messages or to the
        /// configured flag marks the state for recalculation.
        /// </summary>
        public MiscGeneratorItemState(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(generator, resources, repository)
        {
            //register for status changes
            Invalidate.WhenTargetObject(Generator)
                .ChangesItsProperty(x => x.EvaluationMessages);
            Invalidate.WhenTargetObject(Generator)
                .ChangesItsProperty(x => x.IsConfigured);
        }

        /// <summary>
        /// Check IsConfigured and Messages, calculate overall status of the item
        /// </summary>
        public override void CalculateResultSet()
        {
            // Start from Finished and raise the result step by step. PriorizeWith keeps the
            // higher-ranked state, so the order of the checks below does not decide the outcome.
            result = ProjectItemStateContainer.Finished();

            //check if module is not configured
            if (!Generator.IsConfigured)
                result = result.PriorizeWith(ProjectItemStateContainer.InProgress());

            //check if module has warnings
            if (Generator.EvaluationMessages.Any(x => x.Type == MessageType.Warning))
                result = result.PriorizeWith(ProjectItemStateContainer.Warning());

            //check if module has errors
            if (Generator.EvaluationMessages.Any(x => x.Type == MessageType.Error))
                result = result.PriorizeWith(ProjectItemStateContainer.Error());
        }

        /// <summary>
        /// This module has no prerequisites
        /// </summary>
        /// <returns>always true</returns>
        public override bool IsSourceSetValid()
        {
            return true;
        }

        /// <summary>
        /// Return true if the generator status is Undefined
        /// </summary>
        /// <returns>True if the generator status is Undefinded, otherwise false</returns>
        protected override bool RequiresCalculationInternal()
        {
            // A state of Undefined is the only trigger for recalculation.
            // InvalidateResultSetInternal sets it, and ApplyResultInternal replaces it with a
            // defined state.
            return Generator.GeneratorState.State == ProjectItemState.Undefined; 
        }

        /// <summary>
        /// Set the generator state to the calculated one
        /// </summary>
        protected override void ApplyResultInternal()
        {
            // Flush right away so listeners see the new state as soon as the result is applied.
            ChangeEmitter.Add(Generator, x => x.GeneratorState, result );
            ChangeEmitter.Flush();
        }

        /// <summary>
        /// Sets the generator state to Undefined so that the module is recalculated
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            // Resetting to Undefined makes RequiresCalculationInternal return true on the next
            // pass.
            ChangeEmitter.Add(Generator, x => x.GeneratorState, ProjectItemStateContainer.Undefined());
            ChangeEmitter.Flush();
        }
    }
}
