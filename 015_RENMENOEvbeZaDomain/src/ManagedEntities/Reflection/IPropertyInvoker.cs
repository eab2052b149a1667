/*
 * Declares reading and writing object properties by name, singly or in batches of name-value
 * pairs. It includes variants that skip values already equal and batches spanning several
 * entities. OnPropertySet is a write-only callback taking target, property name and value.
 */
using System;
using System.Collections.Generic;

namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    public interface IPropertyInvoker
    {
        Action<object, string, object> OnPropertySet { set; }

        object GetValue(object source, string propertyName);

        IList<Tuple<string, object>> GetValues(object source, IList<string> propertyNames);

        void SetValue(object target, string propertyName, object value);

        void SetValueIfDifferent(object target, string propertyName, object value);

        void SetValues(object target, IList<Tuple<string, object>> values);

        void SetValuesIfDifferent(object target, IList<Tuple<string, object>> values);

        void SetValues(IList<Tuple<IManagedEntity, IList<Tuple<string, object>>>> values);

        void SetValuesIfDifferent(IList<Tuple<IManagedEntity, IList<Tuple<string, object>>>> values);
    }
}
