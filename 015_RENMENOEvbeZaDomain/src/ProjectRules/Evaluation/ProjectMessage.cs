/*
 * Evaluates a rule once per project and keeps a single project-level message in step with the
 * result. Each evaluation builds a fresh Parameter around the project, runs Check against it, and
 * then either adds the message or removes it. When the message is added, its arguments come from
 * invoking every value delegate on the same Parameter. Parameter exposes only non-virtual
 * subprojects, together with the generators and subinstallations reachable from them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Evaluation
{
    public class ProjectMessage : EvaluationRule<ProjectMessage.Parameter>
    {
        public ProjectMessage(MessageType messageType, DisplayType displayType, MessageContext context, string messageKey)
            : base(messageType, displayType, context, messageKey)
        {
        }

        public ProjectMessage(MessageType messageType, DisplayType displayType, string messageKey)
            : base(messageType, displayType, messageKey)
        {
        }

        public ProjectMessage(MessageType messageType, string messageKey)
            : base(messageType, messageKey)
        {
        }

        public ProjectMessage(EvaluationMessage message)
            : base(message)
        {
        }

        protected override void ApplyInternal(Project project, IList<GlobalDomainEvents> eventQueue)
        {
          // A new Parameter is built on each apply, so no state carries over between evaluations.
          var parameters = new Parameter() { Project = project };

          if (Check(parameters))
          {
            // The delegates run in order, and each result fills the matching message argument
            // position. ToArray forces them all to run here.
            var messageParams = (from x in ValueDelegates
                                 select x(parameters)).ToArray();

            AddMessage(project, messageParams);
            return;
          }

          // Reached only when Check fails, so a message added earlier disappears once the
          // condition no longer holds.
          RemoveMessage(project);
        }

        protected override void ResetInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
        {
            // The message is removed before the base reset runs.
            RemoveMessage(onProject);
            base.ResetInternal(onProject, eventQueue);
        }

        public class Parameter
        {
            public Project Project { get; set; }

            public IEnumerable<Subproject> Subprojects
            {
              // The query is deferred and runs again on each enumeration. A null Project only
              // throws once the result is enumerated.
              get { return from x in Project.Subprojects where x.IsVirtual == false select x; }
            }

            public IEnumerable<Generator> Generators
            {
              // Flattens the generators of every non-virtual subproject. Generators of virtual
              // subprojects are excluded.
              get { return Subprojects.SelectMany(x => x.Generators); }
            }

            public IEnumerable<Subinstallation> Subinstallations
            {
              get { return Subprojects.SelectMany(x => x.Subinstallations); }
            }
        }
    }
}
