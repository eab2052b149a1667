/*
 * Watches the repository's EntityChanged event and runs one callback when a changed entity matches
 * a registration. Registrations are either per instance, keyed by the object itself, or per
 * runtime type with a predicate on the changed object. The empty string stands for every property.
 * Registering only fills the two dictionaries. Activate and Deactivate attach and detach the
 * handler, guarded by a flag so it is never attached twice. The constructor activates at once, and
 * Dispose detaches.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Common.Reflection;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.ProjectManager
{
    public class PropertyChangeTriggerOnCommited : IDisposable, IPropertyChangeTrigger
    {
        /// <summary>
        /// Maps each instance key to its property names; String.Empty means any property of that
        /// instance.
        /// </summary>
        private readonly Dictionary<Object, HashSet<String>> registeredObjectTriggers = new Dictionary<Object, HashSet<String>>();
        /// <summary>
        /// Maps an exact type to property names and their conditions; String.Empty again stands for
        /// all properties.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<String, Predicate<Object>>> registeredTypeTriggers = new Dictionary<Type, Dictionary<String, Predicate<Object>>>();
        private Boolean isActivated;
        private Action Triggercallback { get; set; }

        public IManagedEntityRepository EntityRepository { get; set; }

        public PropertyChangeTriggerOnCommited(Action triggercallback, IManagedEntityRepository repository)
        {
            EntityRepository = repository;
            Triggercallback = triggercallback;
            Activate();
        }

        public void Activate()
        {
            if (!isActivated)
            {
                EntityRepository.EntityChanged += EntityRepositoryEntityChanged;
                isActivated = true;
            }
        }

        public void Deactivate()
        {
            if (isActivated)
            {
                EntityRepository.EntityChanged -= EntityRepositoryEntityChanged;
                isActivated = false;
            }
        }

        /// <summary>
        /// The callback fires at most once per batch: the first match breaks out of the loop, and
        /// later events in the batch are not examined.
        /// </summary>
        private void EntityRepositoryEntityChanged(object sender, ManagedEntityChangedEventArgs e)
        {
            foreach (var evnt in e.Events)
            {
                var property = evnt.Parameters.Property;
                // Lookup uses the exact runtime type, so a trigger registered for a base type or
                // interface does not match a derived instance.
                var type = evnt.Instance.GetType();

                // A registered instance is judged only by its instance triggers, and type triggers
                // for its type are skipped even if they would match.
                if (registeredObjectTriggers.ContainsKey(evnt.Instance))
                {
                    var properties = registeredObjectTriggers[evnt.Instance];
                    if (properties.Contains(String.Empty))
                    {
                        Triggercallback();
                        break;
                    }
                    if (properties.Contains(property))
                    {
                        Triggercallback();
                        break;
                    }
                }
                else if (registeredTypeTriggers.ContainsKey(type))
                {
                    var triggerConditions = registeredTypeTriggers[type];
                    // A false result here does not stop the property-specific check below.
                    if (triggerConditions.ContainsKey(String.Empty) && triggerConditions[String.Empty].Invoke(evnt.Instance))
                    {
                        Triggercallback();
                        break;
                    }
                    if (triggerConditions.ContainsKey(property) && triggerConditions[property].Invoke(evnt.Instance))
                    {
                        Triggercallback();
                        break;
                    }
                }
            }
        }

        public void RegisterInstanceTriggerOnAllProperties<T>(T target)
        {
            // Registering the same instance again reuses its set, and adding String.Empty makes
            // any property change of that instance match.
            if (!registeredObjectTriggers.ContainsKey(target))
                registeredObjectTriggers.Add(target, new HashSet<string>());

            var property = String.Empty;
            var properties = registeredObjectTriggers[target];
            if (!properties.Contains(property))
                properties.Add(property);
        }

        public void RegisterInstanceTriggerOnProperty<T, TValue>(T target, Expression<Func<T, TValue>> propertySelector)
        {
            if (!registeredObjectTriggers.ContainsKey(target))
                registeredObjectTriggers.Add(target, new HashSet<string>());

            // ResolveMember turns the selector into the property name string that is compared with
            // the event's Property parameter.
            var property = ReflectionHelper.ResolveMember(propertySelector);
            var properties = registeredObjectTriggers[target];
            if (!properties.Contains(property))
                properties.Add(property);
        }

        public void RegisterTypeTriggerOnAllProperties<T>(Predicate<Object> condition)
        {
            var type = typeof(T);
            if (!registeredTypeTriggers.ContainsKey(type))
                registeredTypeTriggers.Add(type, new Dictionary<string, Predicate<object>>());

            var triggers = registeredTypeTriggers[type];
            var property = String.Empty;
            // Only the first condition for a type and property is kept, and a later registration
            // with another condition is ignored.
            if (!triggers.ContainsKey(property))
                triggers.Add(property, condition);
        }

        public void RegisterTypeTriggerOnProperty<T, TValue>(Expression<Func<T, TValue>> propertySelector, Predicate<Object> condition)
        {
            var property = ReflectionHelper.ResolveMember(propertySelector);
            var type = typeof(T);
            if (!registeredTypeTriggers.ContainsKey(type))
                registeredTypeTriggers.Add(type, new Dictionary<string, Predicate<object>>());

            var triggers = registeredTypeTriggers[type];
            if (!triggers.ContainsKey(property))
                triggers.Add(property, condition);
        }

        public void Dispose()
        {
            Deactivate();
        }
    }
}
