/*
 * Finds where a given entity sits inside one generator's tree. It walks the generator with a
 * ManagedProjectVisitor and, when a visited object equals the entity, records the parent's runtime
 * type and the property name.
 */
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    internal class ConditionalGeneratorTriggerConfiguration<T> : ConditionalEntityTriggerConfiguration<T>
    {
        Generator _generator;

        public ConditionalGeneratorTriggerConfiguration(IPropertyChangeTrigger trigger, Generator generator) : base(trigger) { _generator = generator; }

        internal override ComponentInfo GetComponentInfo(IManagedEntity entity)
        {
            ComponentInfo info = null;

            var visitor = new ManagedProjectVisitor();
            // If several visits match, the last one overwrites info. If none match, the method
            // returns null.
            visitor.VisitGenerator(_generator, _generator.Parent, (obj, parent, property) =>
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
