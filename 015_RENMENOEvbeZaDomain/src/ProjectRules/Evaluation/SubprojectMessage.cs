/*
 * Evaluates a rule separately for each non-virtual subproject of a project and attaches or removes
 * a message on that subproject. Every constructor calls Initialize, which registers
 * Project.Subprojects with VerifyOnChangedProperty. During apply, each subproject gets its own
 * Parameter holding both the project and that subproject. Check then decides per subproject, and
 * when it passes, the value delegates supply the message arguments. Reset walks all subprojects,
 * virtual ones included, before deferring to the base reset.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Evaluation
{
    public class SubprojectMessage : EvaluationRule<SubprojectMessage.Parameter>
    {
        public SubprojectMessage(MessageType messageType, DisplayType displayType, MessageContext context, string messageKey)
            : base(messageType, displayType, context, messageKey)
        {
            Initialize();
        }

        public SubprojectMessage(MessageType messageType, DisplayType displayType, string messageKey)
            : base(messageType, displayType, messageKey)
        {
            Initialize();
        }

        public SubprojectMessage(MessageType messageType, string messageKey)
            : base(messageType, messageKey)
        {
            Initialize();
        }

        public SubprojectMessage(EvaluationMessage message)
            : base(message)
        {
            Initialize();
        }

        private void Initialize()
        {
          // Repeated in every constructor, so each instance registers Project.Subprojects no
          // matter which overload built it.
          VerifyOnChangedProperty<Project>(x => x.Subprojects);
        }

        protected override void ApplyInternal(Project project, IList<GlobalDomainEvents> eventQueue)
        {
          // Virtual subprojects are filtered out. Any message already on one is left as it is by
          // apply.
          var subprojects = from x in project.Subprojects where x.IsVirtual == false select x;

          foreach (var subproject in subprojects)
          {
            // Each subproject gets a fresh Parameter, so delegate results reflect only that
            // subproject.
            var parameters = new Parameter() { Project = project, Subproject = subproject };

            if (Check(parameters))
            {
              // The arguments are computed per subproject. With three qualifying subprojects, the
              // delegates run three times.
              var messageParams = (from x in ValueDelegates
                                   select x(parameters)).ToArray();

              AddMessage(subproject, messageParams);
            }
            else
            {
              // Clears a stale message from a subproject that no longer meets the condition.
              RemoveMessage(subproject);
            }
          }
        }

        protected override void ResetInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
        {
          // Unlike apply, this loop does not skip virtual subprojects, so their messages are
          // removed as well.
          foreach (var subproject in onProject.Subprojects)
          {
            RemoveMessage(subproject);
          }

          base.ResetInternal(onProject, eventQueue);
        }

        public class Parameter
        {
            public Project Project { get; set; }

            public Subproject Subproject { get; set; }

        }
    }
}
