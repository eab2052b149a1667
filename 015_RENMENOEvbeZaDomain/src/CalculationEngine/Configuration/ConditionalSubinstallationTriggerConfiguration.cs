/*
 * Narrows a property-change trigger to entities that sit at a given place in a subinstallation's
 * object tree. The entity base adds two optional constraints, the name of the containing property
 * and the type of the parent, and checks them before the base's list and reference constraints.
 * Subclasses supply the lookup that finds an entity and reports where it sits; the subinstallation
 * variant walks the subinstallation and its parent with a visitor. The fluent And methods must be
 * called before ChangesItsProperty or ChangesAnyProperty, which register the trigger and end the
 * configuration.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.Configuration
{
    using System;
    using System.Collections;
    using System.Linq.Expressions;
    using RENMENO.EvbeZa.Common.Reflection;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    internal abstract class ConditionalEntityTriggerConfiguration<T> : ConditionalTriggerConfiguration<T>
    {
        private string _propertyName;

        private Type _parentType;

        internal abstract ComponentInfo GetComponentInfo(IManagedEntity entity);

        public ConditionalEntityTriggerConfiguration(IPropertyChangeTrigger trigger)
            : base(trigger)
        {
        }

        /// <summary>
        /// Records the member named by the lambda and TParent as the parent type; a later match
        /// then needs both to equal what the lookup reports.
        /// </summary>
        public ConditionalEntityTriggerConfiguration<T> AndDeclaredAs<TParent>(Expression<Func<TParent, object>> containingProperty)
        {
            this._propertyName = ReflectionHelper.ResolveMember<TParent, object>(containingProperty);
            this._parentType = typeof(TParent);
            return this;
        }

        /// <summary>
        /// Hides the base method so that a fluent chain keeps the derived type; the cast holds
        /// because the base method returns this same instance.
        /// </summary>
        public new ConditionalEntityTriggerConfiguration<T> AndMemberOf(IEnumerable containingList)
        {
            return (ConditionalEntityTriggerConfiguration<T>)base.AndMemberOf(containingList);
        }

        public new ConditionalEntityTriggerConfiguration<T> AndEqualTo(Func<object> reference)
        {
            return (ConditionalEntityTriggerConfiguration<T>)base.AndEqualTo(reference);
        }

        protected override bool DoesObjectMatchAllConstraints(object obj)
        {
            var componentInfo = GetComponentInfo(obj);
            // A non-managed object, or one the lookup does not find, gets null here and fails; a
            // null field means that constraint was never set and is skipped.
            var result = componentInfo != null
                         && (this._propertyName == null || componentInfo.PropertyName == this._propertyName)
                         && (this._parentType == null || componentInfo.ParentType == this._parentType);

            // The list and reference checks of the base run only once the position checks have
            // passed.
            return result && base.DoesObjectMatchAllConstraints(obj);
        }

        private ComponentInfo GetComponentInfo(object obj)
        {
            return obj is IManagedEntity ? this.GetComponentInfo((IManagedEntity)obj) : null;
        }
    }

    internal class ConditionalSubinstallationTriggerConfiguration<T> : ConditionalEntityTriggerConfiguration<T>
    {
        private Subinstallation _subinstallation;

        public ConditionalSubinstallationTriggerConfiguration(IPropertyChangeTrigger trigger, Subinstallation subinstallation)
            : base(trigger)
        {
            this._subinstallation = subinstallation;
        }

        internal override ComponentInfo GetComponentInfo(IManagedEntity entity)
        {
            ComponentInfo componentInfo = null;

            // The callback receives every visited object with its parent and property name; if the
            // entity is reached more than once, the last visit wins.
            new ManagedProjectVisitor().VisitSubinstallation(this._subinstallation, this._subinstallation.Parent, (obj, parent, property) =>
            {
                if (obj == entity)
                {   
                    componentInfo = new ComponentInfo { ParentType = parent.GetType(), PropertyName = property };
                } 
            });

            // Stays null when the entity is not in this subinstallation's tree.
            return componentInfo;
        }   
    }
}
