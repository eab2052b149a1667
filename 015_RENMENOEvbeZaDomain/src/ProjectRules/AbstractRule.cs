/*
 * Base for project rules that apply to a Project only while a condition holds. The condition is
 * set with ApplyAlways, ApplyIf or ApplyNever, and every member it reads is recorded as an
 * affected property; VerifyOnChangedProperty can add more. IsAffectedBy checks entity events
 * against that record so callers can tell whether the rule must run again. Apply runs the subclass
 * logic while the condition is true and calls Reset when it turns false after having been active.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using System.Collections;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.Domain.ProjectRules
{
    public abstract class AbstractRule : IProjectRule
    {
        /// <summary>
        /// Per entity type, the property names whose changes should re-trigger the rule; entries
        /// are only ever added, so properties read by an earlier condition stay registered after
        /// ApplyIf replaces it.
        /// </summary>
        private Dictionary<Type, List<string>> affectedProperties;
        private Predicate<Project> condition;

        protected IChangeEmitter ChangeEmitter { get; private set; }

        public IProjectRuleSet RuleSet { get; set; }
        public bool ApplyOnInitialization { get; protected set; }
        public bool IsActive { get; private set; }


        public AbstractRule()
        {
            affectedProperties = new Dictionary<Type, List<string>>();
            var param = Expression.Parameter(typeof(Project), "x");
            SetCondition(Expression.Lambda<Predicate<Project>>(Expression.Constant(true, typeof(bool)), param));
        }
        public IProjectRule ApplyAlways()
        {
            var param = Expression.Parameter(typeof(Project), "x");
            SetCondition(Expression.Lambda<Predicate<Project>>(Expression.Constant(true, typeof(bool)), param));
            return this;
        }
        public IProjectRule ApplyIf(Expression<Predicate<Project>> condition)
        {
            SetCondition(condition);
            return this;
        }
        public IProjectRule ApplyNever()
        {
            var param = Expression.Parameter(typeof(Project), "x");
            SetCondition(Expression.Lambda<Predicate<Project>>(Expression.Constant(false, typeof(bool)), param));
            return this;
        }

        /// <summary>
        /// Members are registered before compiling, so IsAffectedBy already knows what the new
        /// condition depends on.
        /// </summary>
        private void SetCondition(Expression<Predicate<Project>> condition)
        {
            var members = ReflectionHelper.ResolveInvolvedMembers(condition);
            foreach (var member in members)
            {
                VerifyOnChangedProperty(member.DeclaringType, member.Name);
            }
            this.condition = condition.Compile();
        }

        protected void VerifyOnChangedProperty<T>(Expression<Func<T, object>> property)
        {
            var propertyName = ReflectionHelper.ResolveMember(property);
            VerifyOnChangedProperty(typeof(T), propertyName);
        }
        public void VerifyOnChangedProperty(Type parentType, string propertyName)
        {
            if (!affectedProperties.ContainsKey(parentType))
            {
                affectedProperties.Add(parentType, new List<string>());
            }

            var properties = affectedProperties[parentType];
            if (!properties.Contains(propertyName))
            {
                properties.Add(propertyName);
            }
        }

        /// <summary>
        /// Looks up each event by the instance's exact runtime type, so a property registered for a
        /// base type does not match an event raised on a derived type; returns false for an empty
        /// sequence and true if any event matches.
        /// </summary>
        public bool IsAffectedBy(IEnumerable<EntityEvent> events)
        {
            var foundEntity = false;
            foreach (var ev in events)
            {
                var evType = ev.Instance.GetType();
                var evProperty = ev.Parameters.Property;
                foundEntity |= affectedProperties.ContainsKey(evType) && affectedProperties[evType].Contains(evProperty);
            }
            return foundEntity;
        }

        /// <summary>
        /// The emitter is stored before ApplyInternal so subclasses can use ChangeEmitter during
        /// it. When the condition is false, Reset runs only if the rule was active, so
        /// ResetInternal is called once per true-to-false transition rather than on every false
        /// evaluation.
        /// </summary>
        public void Apply(Project onProject, IChangeEmitter emitter, IList<GlobalDomainEvents> eventQueue)
        {
            if (condition(onProject))
            {
                ChangeEmitter = emitter;
                ApplyInternal(onProject, eventQueue);
                IsActive = true;
            }
            else
            {
                if (IsActive)
                    Reset(onProject, emitter, eventQueue);
            }
        }

        public void Reset(Project onProject, IChangeEmitter emitter, IList<GlobalDomainEvents> eventQueue)
        {
            ChangeEmitter = emitter;
            ResetInternal(onProject, eventQueue);
            IsActive = false;
        }

        protected abstract void ApplyInternal(Project onProject, IList<GlobalDomainEvents> eventQueue);
        protected virtual void ResetInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
        {
        }
    }
}
