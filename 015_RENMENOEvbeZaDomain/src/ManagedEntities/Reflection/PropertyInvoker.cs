namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using Common.Reflection;

    /// <summary>
    /// Implements a simple indirect property accessor that acesses object properties by supporting
    /// 3 advanced syntax functionalities:
    /// 1) Chaining - e.g. "A.B.C = 2" - Any property access in chained manner will return the last property 
    ///               pointed to in the chain if all preceeding property accessors were resolved.
    ///               
    /// 2) Apply when '*' is appended to a property name. The '*' operator identifies the value/object 
    ///               about to be retrieved as an 'IManagedEntity' and instructs the invoker to return its
    ///               'managed ID' on a get and fetch the entity by ID on a Set. Example code to Set the value:
    ///               x.SetValue("SelectedShadingType*", 2);
    ///     
    /// 3) Collections - Append '+' or '-' to perform Collection '.Add' or '.Remove' operations if the property
    ///               is identified as a Collection of some type. Example code:
    ///               x.SetValue("Generators+", new Generator);
    /// </summary>
    public class PropertyInvoker : IPropertyInvoker
    {
        protected System.Func<Int64, IManagedEntity> FetchManagedEntity { get; private set; }

        public Action<object, string, object> OnPropertySet { get; set; }

        /// <summary>
        /// Property invocation rules - allow for specifying additional meaning on object setter/getter resolution.
        /// </summary>
        private readonly Dictionary<char, Action<object, string, object>> applyRules;
        
        protected object syncRoot = new object();

        /// <summary>
        /// Creates the invoker with a function that fetches managed entities by ID.
        /// </summary>
        public PropertyInvoker(System.Func<Int64, IManagedEntity> fetchEntityFn)
        {
            this.FetchManagedEntity = fetchEntityFn;

            //Set-Up Application rules:
            //Generic set rule uses an object as value
            //Set-By-'Managed-ID' rule always expects an ID as value
            this.applyRules = new Dictionary<char, Action<object, String, object>>()
                                     {
                                         { '*', this.ResolveSetByManagedIdRule },
                                         { '+', this.ResolveAddToCollectionRule },
                                         { '-', this.ResolveRemoveFromCollectionRule }
                                     };
        }

        #region IPropertyInvoker Members

        /// <summary>
        /// Retrieves a (potentially nested) property value with additional operators
        /// as described in the object's remarks.
        /// </summary>
        public virtual object GetValue(object source, string propertyName)
        {
            // The lock is re-entrant, so public methods that call each other while holding it
            // (GetValues → GetValue, SetValues → SetValue) do not deadlock.
            lock (syncRoot)
            {
                // GetAffectedValue consumes all but the last segment, so afterwards
                // propertyChain.First holds the final name. For "A.B.C" it walks A and B and
                // leaves "C".
                var propertyChain = this.CreatePropertyQueue(propertyName);
                var propertyValue = this.GetAffectedValue(source, propertyChain);

                // A null along the path clears the chain, so First must not be read in that case.
                if (propertyValue != null)
                    return GetRuleResolvedObjectValue(propertyValue, propertyChain.First.Value);
                else
                    return null;
            }
        }

        private LinkedList<string> CreatePropertyQueue(string propertyName)
        {
            // Each segment keeps its suffix character; rules are applied per segment.
            return new LinkedList<string>(propertyName.Split('.'));
        }

        /// <summary>
        /// Get the value retrieval inheriting implementations may override.
        /// </summary>
        protected virtual object RetrieveValue(object source, string propertyName)
        {
            lock (syncRoot)
            {
                // Type.GetProperty returns null for an unknown name, which makes this line throw a
                // NullReferenceException.
                return source.GetType().GetProperty(propertyName).GetValue(source, null);
            }
        }

        /// <summary>
        /// Retrieves a (potentially nested) property values with additional operators
        /// as described in the object's remarks.
        /// </summary>
        public virtual IList<Tuple<string, object>> GetValues(object source, IList<string> propertyNames)
        {
            lock (syncRoot)
            {
                // Select is lazy. ToList runs every GetValue call while the lock is still held.
                return propertyNames.Select(x => Tuple.Create(x, GetValue(source, x)))
                                    .ToList();
            }
        }

        /// <summary>
        /// Sets a (potentially nested) property value with additional operators
        /// as described in the object's remarks.
        /// </summary>
        public virtual void SetValue(object target, string propertyName, object value)
        {
            lock (syncRoot)
            {
                // retrieve the property chain
                var propertyChain = this.CreatePropertyQueue(propertyName);

                // get the last affected value
                SetRuleResolvedObjectValue(GetAffectedValue(target, propertyChain), propertyChain.First.Value, value);
            }
        }


        /// <summary>
        /// Apply the value to the given object. Virtual to allow for other strategies.
        /// </summary>
        protected virtual void ApplyValue(object target, string propertyName, object value)
        {
            lock (syncRoot)
            {
                // Cloneable values are stored as a clone, so the target does not share the
                // instance with the caller.
                if (!(value is ICloneableEntity))
                {
                    target.GetType()
                          .GetProperty(propertyName)
                          .SetValue(target, value, null);
                }
                else
                {
                    var clone = (value as ICloneableEntity).Clone();
                    target.GetType()
                          .GetProperty(propertyName)
                          .SetValue(target, clone, null);
                }
            }

            // The callback receives the caller's original value, not the stored clone.
            if (this.OnPropertySet != null)
            {
                this.OnPropertySet(target, propertyName, value);
            }
        }

        public virtual void SetValueIfDifferent(object target, string propertyName, object value)
        {
            lock (syncRoot)
            {
                // GetValue has no '+'/'-' handling and would look up a property whose name ends in
                // that suffix. Collection operations therefore always go through SetValue. An
                // empty name throws IndexOutOfRangeException.
                char applyRule = propertyName[propertyName.Length - 1];

                if (applyRule.Equals('+') || applyRule.Equals('-'))
                {
                    SetValue(target, propertyName, value);
                }
                else if (ReflectionHelper.IsDifferent(GetValue(target, propertyName), value))
                {
                    SetValue(target, propertyName, value);
                }
            }
        }

        /// <summary>
        /// Convenience method to set multiple properties at once.
        /// </summary>
        /// <param name="target">The object to be affected.</param>
        /// <param name="values">A set of property names and values pairs.</param>
        public virtual void SetValues(object target, IList<Tuple<String, object>> values)
        {
            lock (syncRoot)
            {
                // ApplyValueChanges.
                foreach (var item in values)
                    SetValue(target, item.Item1, item.Item2);
            }
        }

        public virtual void SetValuesIfDifferent(object target, IList<Tuple<String, object>> values)
        {
            lock (syncRoot)
            {
                foreach (var item in values)
                    SetValueIfDifferent(target, item.Item1, item.Item2);
            }
        }

        /// <summary>
        /// 
        /// Convenience method to set all property values on all given objects in the List.
        /// </summary>
        /// <param name="values">
        /// The tuple provides a target object of any type and a set of property names and values to be set on the target object
        /// </param>
        public virtual void SetValues(IList<Tuple<IManagedEntity, IList<Tuple<String, object>>>> values)
        {
            this.SetValues(values, false);
        }

        /// <summary>
        /// 
        /// Convenience method to set all property values on all given objects in the List but only
        /// if the value actually changes.
        /// </summary>
        /// <param name="values">
        /// The tuple provides a target object of any type and a set of property names and values to be set on the target object
        /// </param>
        public virtual void SetValuesIfDifferent(IList<Tuple<IManagedEntity, IList<Tuple<String, object>>>> values)
        {
            this.SetValues(values, true);
        }

        /// <summary>
        /// Each entity is handled in list order. One failing entry stops the remaining ones.
        /// </summary>
        private void SetValues(IList<Tuple<IManagedEntity, IList<Tuple<String, object>>>> values, bool ifDifferent)
        {
            lock (syncRoot)
            {
                foreach (var item in values)
                {
                    if (ifDifferent)
                    {
                        this.SetValuesIfDifferent(item.Item1, item.Item2);
                    }
                    else
                    {
                        this.SetValues(item.Item1, item.Item2);
                    }
                }
            }
        }

        #endregion

        /// <param name="source">The object we're working on but have not set in the first recursion!</param>
        private object GetAffectedValue(object source, LinkedList<String> propertyChain)
        {
            // if we get a null source at this point
            if (source == null)
            {
                // no value to fetch, empty stack
                propertyChain.Clear();
                // Clearing the chain tells callers the path ended in null.
                return null;
            }


            // Exit condition: if we find our propertyName is a root property
            if (propertyChain.Count == 1)
                return source;

            // take the first property name
            var nextProperty = propertyChain.First();
            // remove the first
            propertyChain.RemoveFirst();

            // get the value of the next property
            var result = this.GetRuleResolvedObjectValue(source, nextProperty);

            // and retrieve next value, recurse
            return GetAffectedValue(result, propertyChain);
        }

        /// <summary>
        /// Retrieves a (root-level) property value with additional operator support as descibed
        /// in the object's remarks.
        /// </summary>
        private object GetRuleResolvedObjectValue(object source, string propertyName)
        {
            // A get with '*' returns the entity's ManagedId, or null when no entity is set. The
            // cast throws if the property does not hold an IManagedEntity.
            if (propertyName.EndsWith("*")) // implicit get by ManagedId
            {
                var managedEntity = (IManagedEntity)this.RetrieveValue(source, propertyName.Substring(0, propertyName.Length - 1));
                if (managedEntity == null)
                {
                    return null;
                }
                else
                {
                    return managedEntity.ManagedId;
                }
            }
            else
            {
                return this.RetrieveValue(source, propertyName);
            }
        }

        /// <summary>
        /// Sets a (root-level) property value with additional operator support as described in the object's remarks.
        /// </summary>
        private void SetRuleResolvedObjectValue(object target, string propertyName, object value)
        {
            // Characters without a registered rule fall through to a plain assignment.
            var invocationType = propertyName[propertyName.Length - 1];

            // any rule applies else apply normally
            if (this.applyRules.ContainsKey(invocationType))
            {
                this.applyRules[invocationType](target, propertyName, value);
            }
            else
            {
                this.ApplyValue(target, propertyName, value);
            }
        }

        #region Property update rules

        /// <summary>
        /// Rule 1: For properties containing a star as filter, retrieve the instance of the IManagedEntity specified
        /// by the ManagedId (usually not the ManagedId but an unique ID) value given as the actual value.
        /// 
        /// Example: "SelectedShadingType*=4", with '4' being an acutal entity ID.
        /// </summary>
        private void ResolveSetByManagedIdRule(object target, String propertyName, object value)
        {
            // The value is null or any integral ID, such as a literal 2, converted to Int64.
            var id = value == null ? (long?)null : Convert.ToInt64(value);
            if (id != null)
            {
                // Whatever the fetch function returns, null included, is assigned.
                var managedEntity = this.FetchManagedEntity(id.Value);
                this.ApplyValue(target, propertyName.Substring(0, propertyName.Length - 1), managedEntity);
            }
            else
            {
                // A null id clears the reference.
                this.ApplyValue(target, propertyName.Substring(0, propertyName.Length - 1), null);
            }
        }

        // x.SetValue("Generators-", generator);
        private void ResolveRemoveFromCollectionRule(object target, String propertyName, object value)
        {
            var collectionProperty = this.RetrieveValue(target, propertyName.Substring(0, propertyName.Length - 1));

            var objectValue = value as object;

            if (objectValue != null)
            {
                var type = collectionProperty.GetType();
                // Contains, Add and Remove are looked up by name on the collection's runtime type.
                MethodInfo meth = type.GetMethod("Contains");
                MethodInfo removeMeth = type.GetMethod("Remove");
                bool result = (bool)meth.Invoke(collectionProperty, new object[] { objectValue });
                
                // Removing an item that is not present is a no-op, but OnPropertySet still fires.
                if (result)
                {
                    try
                    {
                        removeMeth.Invoke(collectionProperty, new object[] { objectValue });
                    }
                    catch (InvalidOperationException ioex)
                    {
                        throw new Exception(string.Format("Error while attempting to remove '{0}' from collection '{1}' on '{2}'", value, propertyName, target), ioex);
                    }
                }

                if (this.OnPropertySet != null)
                {
                    this.OnPropertySet(target, propertyName, value);
                }
            }
            else
            {
                // Null values are rejected for both add and remove.
                throw new InvalidOperationException(String.Format("{0} can not be removed from {1} beacause {0} does not exist", value, target));
            }
        }

        // this.SetValue("Generators+", new Generator);
        private void ResolveAddToCollectionRule(object target, String propertyName, object value)
        {
            var collectionProperty = this.RetrieveValue(target, propertyName.Substring(0, propertyName.Length - 1));

            var objectValue = value as object;
            
            if (objectValue != null)
            {
                var type = collectionProperty.GetType();
                MethodInfo meth = type.GetMethod("Contains");
                MethodInfo addMeth = type.GetMethod("Add");

                bool result = (bool)meth.Invoke(collectionProperty, new object[] { objectValue });

                // Adding only when absent keeps the collection free of duplicates. The callback
                // fires even when nothing was added.
                if (result == false)
                {
                    addMeth.Invoke(collectionProperty, new object[] { objectValue });
                }

                if (this.OnPropertySet != null)
                {
                    this.OnPropertySet(target, propertyName, value);
                }
            }
            else
            {
                throw new InvalidOperationException(String.Format("{0} can not be added to {1} because {0} does not exist", value, target));
            }
        }

        #endregion
    }
}
