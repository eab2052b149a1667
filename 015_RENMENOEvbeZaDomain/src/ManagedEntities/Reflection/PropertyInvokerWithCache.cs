/*
 * Speeds up the reflection property invoker by caching PropertyInfo objects per runtime type and
 * property name instead of searching again on every access. Both reads and writes go through
 * GetPropertyInfo, which fills a two-level dictionary on first use. Writes keep the base behaviour
 * of cloning ICloneableEntity values and then calling OnPropertySet, but these overrides take no
 * syncRoot lock themselves.
 */
namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    public class PropertyInvokerWithCache : PropertyInvoker
    {
        private Dictionary<Type, Dictionary<string, PropertyInfo>> lookup = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        public PropertyInvokerWithCache(System.Func<Int64, IManagedEntity> fetchEntityFn)
            : base(fetchEntityFn)
        {
            ;
        }

        protected override void ApplyValue(object target, string propertyName, object value)
        {
            var pi = GetPropertyInfo(target, propertyName);
            if (!(value is ICloneableEntity))
                pi.SetValue(target, value, null);
            else
            {
                var clone = (value as ICloneableEntity).Clone();
                pi.SetValue(target, clone, null);
            }

            // OnPropertySet receives the original value, not the clone that was stored.
            if (this.OnPropertySet != null)
                this.OnPropertySet(target, propertyName, value);
        }

        protected override object RetrieveValue(object source, string propertyName)
        {
            return GetPropertyInfo(source, propertyName).GetValue(source, null);
        }

        private PropertyInfo GetPropertyInfo(object o, string propertyName)
        {
            var type = o.GetType();
            Dictionary<string, PropertyInfo> properties = null;
            
            if (!this.lookup.ContainsKey(type))
            {
                // The inner dictionary is registered before it is filled, so this one instance
                // collects every name looked up on that type.
                properties = new Dictionary<string, PropertyInfo>();
                this.lookup.Add(type, properties);
            }
            else
            {
                properties = lookup[type];
            }

            PropertyInfo property = null;
            if (!properties.ContainsKey(propertyName))
            {
                // A name the type lacks caches null, so later lookups return null again without a
                // new search.
                property = type.GetProperty(propertyName);
                properties.Add(propertyName, property);
            }
            else
            {
                property = properties[propertyName];
            }

            return property;
        }
    }
}
