/*
 * Records commands as (target, property name, value) tuples in insertion order. It can count the
 * commands for one target and property, enumerate them, or clear them.
 */
namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Speichert Befehle als Tripel (Ziel, Property-Name, Wert).
    /// </summary>
    public class EntityCommandStore : IEnumerable<Tuple<object, string, object>>
    {
        /// <summary>
        /// Duplicates are kept; adding the same target and property twice yields two entries.
        /// </summary>
        private List<Tuple<object, string, object>> storedCommands = new List<Tuple<object, string, object>>();

        public EntityCommandStore()
        {
        }

        public void Add(object id, string propertyName, object value)
        {
            this.storedCommands.Add(new Tuple<object, string, object>(id, propertyName, value));
        }

        public int NumberOfCommandsForTarget(object target, string command)
        {
            // The target is compared with == on object, which is reference identity. The command
            // name is a string, so it is compared by value. The count is a linear scan over all
            // stored commands.
            return this.storedCommands.Where(x => x.Item1 == target && x.Item2 == command).Count();
        }

        /// <summary>
        /// Entfernt alle gespeicherten Befehle.
        /// </summary>
        public void Clear()
        {
            this.storedCommands.Clear();
        }

        #region IEnumerable<Tuple<object,string,object>> Members

        public IEnumerator<Tuple<object, string, object>> GetEnumerator()
        {
            // Enumeration follows insertion order; adding or clearing during a foreach makes the
            // List enumerator throw.
            return this.storedCommands.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
