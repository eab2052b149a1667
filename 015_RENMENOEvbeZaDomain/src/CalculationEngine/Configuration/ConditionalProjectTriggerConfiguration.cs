/*
 * Finds where a managed entity sits inside one fixed project, giving its parent's type and the
 * name of the property that holds it.
 */
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    internal class ConditionalProjectTriggerConfiguration<T> : ConditionalEntityTriggerConfiguration<T>
    {
        private Project _project;

        public ConditionalProjectTriggerConfiguration(IPropertyChangeTrigger trigger, Project project)
            : base(trigger)
        {
            this._project = project;
        }

        internal override ComponentInfo GetComponentInfo(IManagedEntity entity)
        {
            ComponentInfo info = null;
            // The whole project is walked on every lookup without stopping early, so the last
            // match wins; null is returned if the entity is never reached.
            new ManagedProjectVisitor().VisitProject(_project, (obj, parent, property) =>
            {
                if (obj == entity)
                {
                    info = new ComponentInfo { ParentType = parent.GetType(), PropertyName = property };
                }
            });

            return info;
        }
    }
}
