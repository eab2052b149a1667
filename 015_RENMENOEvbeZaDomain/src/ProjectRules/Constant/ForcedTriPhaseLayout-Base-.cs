namespace RENMENO.EvbeZa.Domain.ProjectRules.Constant
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Reflection.Emit;
    using System.Collections.Generic;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.Infrastructure;
    using RENMENO.EvbeZa.Domain.ProjectRules;
    using RENMENO.EvbeZa.Domain.ProjectEntities;

    public partial class ForcedTriPhaseLayout
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ForcedTriPhaseLayout" /> class.
        /// </summary>
        public ForcedTriPhaseLayout()
        {
        }

        /// <summary>
        /// Applies the rule internal.
        /// </summary>
        /// <param name="onProject">The on project.</param>
        protected override void ApplyInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
        {
            // Demands a tri-phase layout only while the rule is inactive. An active rule emits
            // nothing here.
            if (!this.IsActive)
            {
                this.ChangeEmitter.Add(onProject, x => x.DemandsTriPhaseLayout, true);
            }
        }


        /// <summary>
        /// Resets the rule internal.
        /// </summary>
        /// <param name="onProject">The on project.</param>
        protected override void ResetInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
        {
             // Always clears the demand, whatever the IsActive state.
             this.ChangeEmitter.Add(onProject, x => x.DemandsTriPhaseLayout, false);
        }
    }
}
