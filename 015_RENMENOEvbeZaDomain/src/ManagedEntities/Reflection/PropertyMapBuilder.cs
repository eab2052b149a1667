/*
 * Collects pairs of source and target properties from lambda selectors such as x => x.Name, keeps
 * them in insertion order and enumerates them as tuples. Being IEnumerable with an Add method, it
 * can be filled with collection initializer syntax.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    public class PropertyMapBuilder<TSource, TTarget> : IPropertyMapBuilder, IEnumerable<Tuple<PropertyInfo, PropertyInfo>>
    {
        private readonly List<Tuple<PropertyInfo, PropertyInfo>> collectedTuples =
            new List<Tuple<PropertyInfo, PropertyInfo>>();

        public IEnumerator<Tuple<PropertyInfo, PropertyInfo>> GetEnumerator()
        {
            return collectedTuples.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Add<VSourceExp, VTargetExp>(Expression<Func<TSource, VSourceExp>> sourceSelector,
                                                Expression<Func<TTarget, VTargetExp>> targetSelector)
        {
            // Each selector body must be a plain property access: a field makes the PropertyInfo
            // cast throw, and a conversion or method call makes the MemberExpression cast throw;
            // duplicate pairs are kept.
            collectedTuples.Add(
                Tuple.Create((PropertyInfo) ((MemberExpression) sourceSelector.Body).Member,
                             (PropertyInfo) ((MemberExpression) targetSelector.Body).Member));
        }
    }
}
