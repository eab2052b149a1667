/*
 * Builds the property pairing for an adapter between TSource and TEntity and hands it to the
 * PropertyAdapter base together with any extra PropertyInfo pairs. Same-named properties of equal
 * type are paired. A nullable long property on the source whose name ends in ManagedId is paired
 * with the target's same-named managed-entity property, marked with an asterisk.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
  public class AutoConfPropertyAdapter<TSource, TEntity> : PropertyAdapter<TSource, TEntity>
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public AutoConfPropertyAdapter(IEnumerable<Tuple<PropertyInfo, PropertyInfo>> additionalPropertyMap)
      : base(CreateIntersectingPropertyEnumeration<TSource, TEntity>(), additionalPropertyMap)
    {
    }

    /// <summary>
    /// Constructor
    /// </summary>
    public AutoConfPropertyAdapter()
      : base(CreateIntersectingPropertyEnumeration<TSource, TEntity>(), new Tuple<PropertyInfo, PropertyInfo>[] { })
    {
    }

    #region intersecting properties

    /// <summary>
    /// Example: a source ModuleManagedId of type long? and a target Module whose type implements
    /// IManagedEntity yield the pair ("ModuleManagedId", "Module*").
    /// </summary>
    private static IEnumerable<Tuple<string, string>> CreateIntersectingPropertyEnumeration<T1, TE>()
    {
      var allSourcePropInfos = typeof(T1).GetProperties().ToDictionary(x => x.Name, x => x);
      var allTargetPropInfos = typeof(TE).GetProperties().ToDictionary(x => x.Name, x => x);

      // Id properties are left out of the plain name match; the loop below handles them
      // separately.
      var intersectingNames = allSourcePropInfos.Keys.Where(x => !x.EndsWith("ManagedId")).Intersect(allTargetPropInfos.Keys);
      //This means, names are same and type of property is same
      var result = new List<Tuple<string, string>>(intersectingNames.Select(x => Tuple.Create(x, x)).
        Where(x => allSourcePropInfos[x.Item1].PropertyType.Equals(allTargetPropInfos[x.Item2].PropertyType)));

      //However use also nullables of ids
      foreach (var prop in allSourcePropInfos.Values.Where(x => x.Name.EndsWith("ManagedId")))
      {
        // Only ids typed as long? qualify; other ManagedId properties are dropped from the
        // pairing.
        if (typeof(long?).Equals(prop.PropertyType))
        {
          var entityPropName = prop.Name.Substring(0, prop.Name.Length - "ManagedId".Length);
          var idPropName = prop.Name;
          if (allTargetPropInfos.ContainsKey(entityPropName) && typeof(IManagedEntity).IsAssignableFrom(allTargetPropInfos[entityPropName].PropertyType))
            result.Add(Tuple.Create(idPropName, allTargetPropInfos[entityPropName].Name + "*"));
        }
      }

      return result;
    }
    #endregion
  }
}
