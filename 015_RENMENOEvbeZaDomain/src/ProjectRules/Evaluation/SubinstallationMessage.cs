/*
 * Evaluation rule that checks its conditions per MPP tracker but keeps its messages per
 * subinstallation. Each constructor passes its arguments to the base rule and then registers the
 * project-to-tracker collections to watch. When SetConditionsInternal receives a member declared
 * on Subgenerator or Generator, a subgenerator becomes required, and ApplyInternal then skips
 * trackers that lack one. On a match, ApplyInternal adds a message with the computed values to the
 * tracker's subinstallation, and afterwards it removes the messages of all subinstallations that
 * had no match.
 */
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Evaluation
{
    public class SubinstallationMessage : EvaluationRule<SubinstallationMessage.Parameter>
    {
        /// <summary>
        /// One tracker's context, passed to the conditions and value delegates. Subgenerator and
        /// Generator are null when the tracker has no connected subgenerator.
        /// </summary>
        public class Parameter
        {
            public Subinstallation Subinstallation { get; set; }
            public MPPTracker MPPTracker { get; set; }
            public Subgenerator Subgenerator { get; set; }
            public Generator Generator { get; set; }
            public Project Project { get; set; }
        }

        /// <summary>
        /// Once set to true it stays true, because neither ResetInternal nor anything else here
        /// sets it back to false.
        /// </summary>
        private bool _isSubgeneratorRequired;

        public SubinstallationMessage(MessageType messageType, DisplayType displayType, MessageContext context, string messageKey)
            : base( messageType, displayType, context, messageKey)
        {
            Initialize();
        }

        public SubinstallationMessage(MessageType messageType, DisplayType displayType, string messageKey)
            : base( messageType, displayType, messageKey)
        {
            Initialize();
        }

        public SubinstallationMessage(MessageType messageType, string messageKey)
            : base(messageType, messageKey)
        {
            Initialize();
        }

        public SubinstallationMessage( EvaluationMessage message) : base(message)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Registers the chain from project through subinstallations and trackers to the
            // connected subgenerator, the same chain ApplyInternal walks.
            VerifyOnChangedProperty<Project>( (x) => x.Subprojects);
            VerifyOnChangedProperty<Subproject>((x) => x.Subinstallations);
            VerifyOnChangedProperty<Subinstallation>((x) => x.MPPTrackers);
            VerifyOnChangedProperty<MPPTracker>((x) => x.ConnectedSubgenerator );
        }

        protected override void SetConditionsInternal(MemberInfo member)
        {
            // Compares the declaring type exactly, so members declared on a base class of
            // Subgenerator or Generator do not set the flag.
            if( member.DeclaringType == typeof(Subgenerator) || member.DeclaringType == typeof(Generator) )
            {
                _isSubgeneratorRequired = true;
            }
        }

        protected override void ApplyInternal(Project project, System.Collections.Generic.IList<Infrastructure.GlobalDomainEvents> eventQueue)
        {
            // Messages are stored per subinstallation. When a subinstallation has several
            // trackers, the message stays while any of them meets the conditions.
            IEnumerable<MPPTracker> mppTrackers = project.Subprojects.SelectMany( x => x.Subinstallations).SelectMany( x => x.MPPTrackers);
            // A HashSet, so a subinstallation with two matching trackers is recorded only once.
            var subinstallationsWithMessage = new HashSet<Subinstallation>();

            foreach (var item in mppTrackers)
            {
                //Skip if no subgenerator and it is required
                if (item.ConnectedSubgenerator == null && _isSubgeneratorRequired) continue;

                var par = new SubinstallationMessage.Parameter()
                {
                    Project = project,
                    Subinstallation = item.Parent,
                    MPPTracker = item,
                    Subgenerator = item.ConnectedSubgenerator,
                    Generator = item.ConnectedSubgenerator != null ?  item.ConnectedSubgenerator.Parent : null
                };

                if (Check(par))
                {
                    object[] values = ValueDelegates.Select(x => x(par)).ToArray();
                    // Called for every matching tracker, so a subinstallation with two matching
                    // trackers gets two calls, each with that tracker's values.
                    AddMessage(item.Parent, values);
                    subinstallationsWithMessage.Add(item.Parent);
                }
            }

            // Removal runs only after all trackers have been checked, so a later non-matching
            // tracker cannot clear a message that an earlier one set. Subinstallations without
            // trackers always lose their message.
            foreach (var subinstallation in project.Subprojects.SelectMany(x => x.Subinstallations))
            {
                if (!subinstallationsWithMessage.Contains(subinstallation))
                    RemoveMessage( subinstallation );
            }
        }
        protected override void ResetInternal(Project project, IList<Infrastructure.GlobalDomainEvents> eventQueue)
        {
            // Holds subinstallations, and the message of every one is removed before the base
            // reset runs.
            var mppTrackers = project.Subprojects.SelectMany(x => x.Subinstallations);
            foreach (var item in mppTrackers)
            {
                RemoveMessage(item);
            }
            base.ResetInternal(project, eventQueue);
        }
    }
}
