/*
 * Records property changes grouped by the object they belong to. EntityEvent pairs one object with
 * one ChangeParameters. EntityEventLookup keeps an ordered list of changes for each object. It can
 * be filled from grouped input or by Add calls, and enumerating it flattens every stored change
 * back into EntityEvent items, object by object.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public class EntityEvent
    {
        public object Instance { get; set; }
        public ChangeParameters Parameters { get; set; }

        public EntityEvent() {}

        public EntityEvent(object entity, ChangeParameters parameters)
        {
            this.Instance = entity;
            this.Parameters = parameters;
        }
    }

    public class EntityEventLookup : IEnumerable<EntityEvent>
    {
        private Dictionary<object, IList<ChangeParameters>> events;

        /// <summary>
        /// Each tuple's object keys a list built from its property/value pairs in input order,
        /// repeats included. The same object in two tuples makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        public EntityEventLookup(IEnumerable<Tuple<object, IEnumerable<Tuple<string, object>>>> allChanges)
        {
            this.events = new Dictionary<object, IList<ChangeParameters>>();

            foreach (var g in allChanges)
            {
                var dict = new Dictionary<string, ChangeParameters>();
                
                foreach (var item in g.Item2)
                {
                    var parameters = ChangeParameters.CreateChanged(item.Item1, item.Item2);
                    // Later changes to the same property overwrite earlier ones in dict, which is
                    // never used afterwards.
                    dict[parameters.Property] = parameters;
                }

                this.events.Add(g.Item1, g.Item2
                    .Select(x => ChangeParameters.CreateChanged(x.Item1, x.Item2)).ToList());
            }
        }

        public EntityEventLookup()
        {
            this.events = new Dictionary<object, IList<ChangeParameters>>();
        }

        /// <summary>
        /// The list for an object is created on its first change; later changes append, so order is
        /// kept and repeats are not merged.
        /// </summary>
        public void Add(object target, string property, object value)
        {
            if (!this.events.ContainsKey(target))
            {
                this.events.Add(target, new List<ChangeParameters>());
            }

            this.events[target].Add(ChangeParameters.CreateChanged(property, value));
        }

        /// <summary>
        /// An object with no recorded changes throws KeyNotFoundException.
        /// </summary>
        public IList<ChangeParameters> this[object key]
        {
            get
            {
                return this.events[key];
            }
        }

        /// <summary>
        /// Counts objects, not changes: two objects with three changes each give 2, while
        /// enumeration yields 6 items.
        /// </summary>
        public int Count
        {
            get { return this.events.Count; }
        }

        public ICollection<object> Keys
        {
            get { return this.events.Keys; }
        }


        /// <summary>
        /// Lazy: a new EntityEvent is created for each change as the caller iterates.
        /// </summary>
        public IEnumerator<EntityEvent> GetEnumerator()
        {
            foreach (var g in this.events)
            {
                foreach (var change in g.Value)
                {
                    yield return new EntityEvent(g.Key, change);
                }
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
