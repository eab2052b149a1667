/*
 * Finds where a given entity sits inside one subproject, so a conditional trigger can tell which
 * parent type and property a changed entity belongs to. GetComponentInfo walks the subproject,
 * starting from its parent, with a ManagedProjectVisitor. It matches the entity by reference and
 * returns the matching parent's type and property name.
 */
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    internal class ConditionalSubprojectTriggerConfiguration<T> : ConditionalEntityTriggerConfiguration<T>
    {
        private Subproject _subproject;

        public ConditionalSubprojectTriggerConfiguration(IPropertyChangeTrigger trigger, Subproject subproject)
            : base(trigger)
        {
            _subproject = subproject;
        }

        internal override ComponentInfo GetComponentInfo(IManagedEntity entity)
        {
            ComponentInfo info = null;
            // The callback gets each visited object with its parent and the property it is reached
            // through. If no visited object is the entity, info stays null and null is returned.
            // If several match, the last one wins.
            var visitor = new ManagedProjectVisitor();
            visitor.VisitSubproject(
                _subproject,
                _subproject.Parent,
                (IManagedEntity obj, IManagedEntity parent, string property) =>
                {
                    if (obj == entity)
                    {
                        info = new ComponentInfo()
                        {
                            ParentType = parent.GetType(),
                            PropertyName = property
                        };
                    }
                });

            return info;
        }
    }
}
