/*
 * Describes changes to managed entities. ChangeParameters decodes a single change from a property
 * name, where a trailing plus or minus marks a child added or removed. The two event-argument
 * classes wrap a lookup of change events and an entity's added or removed lifecycle.
 */
using System;

namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public class ChangeParameters
    {
        public Object Value { get; private set; }
        
        public Int64 ChildId
        {
            get
            {
                // Only child actions carry the child's id as Value, so the Int64 cast is valid
                // only for them. For value changes Value holds the new property value, and reading
                // ChildId throws.
                if (Action == ManagedEntityChangedAction.ChildAdded || Action == ManagedEntityChangedAction.ChildRemoved)
                {
                    return (Int64)Value;
                }

                throw new InvalidOperationException("No child action! You cannot retrieve a child related Id from this change parameters!");
            }
        }
        
        /// <summary>
        /// Ist der Name der veränderten Eigenschaft, wenn die Action 'ValueChanged' ist.
        /// </summary>
        public String Property { get; private set; }

        public ManagedEntityChangedAction Action { get; private set; }

        private ChangeParameters(String property, Object value, ManagedEntityChangedAction action)
        {
            Property = property;
            Value = value;
            Action = action;
        }

        public static ChangeParameters CreateChanged(String property, Object value)
        {
        	var action = ManagedEntityChangedAction.ValueChanged;
        	
        	// Only one trailing character is stripped and turned into an action. For example,
        	// "Subinstallations+" becomes property "Subinstallations" with ChildAdded, which
        	// matches the suffixes ChangeEmitter appends. A null property throws on EndsWith.
        	if (property.EndsWith("+"))
        	{
        		property = property.Substring(0, property.Length-1);
        		action = ManagedEntityChangedAction.ChildAdded;
        	}
        	else if (property.EndsWith("-"))
        	{
        		property = property.Substring(0, property.Length-1);
        		action = ManagedEntityChangedAction.ChildRemoved;
        	}
        	else
        	{
        		action = ManagedEntityChangedAction.ValueChanged;
        	}
        	
            return new ChangeParameters(property, value, action);
        }

        public override string ToString()
        {
            return $"{Property} -> {Value}";
        }
    }

    public class ManagedEntityChangedEventArgs : EventArgs
    {
        public EntityEventLookup Events { get; private set; }

        internal ManagedEntityChangedEventArgs(EntityEventLookup events)
        {
            Events = events;
        }
    }

    public class ManagedEntityLifecycleEventArgs : EventArgs
    {
        public Int64 ManagedId { get; private set; }
        public Boolean Added { get; private set; }
        /// <summary>
        /// Removed is the opposite of Added, so each lifecycle event is exactly one of the two.
        /// </summary>
        public Boolean Removed
        {
            get { return !Added; }
        }

        private ManagedEntityLifecycleEventArgs(Int64 managedId, Boolean added)
        {
            ManagedId = managedId;
            Added = added;
        }

        internal static ManagedEntityLifecycleEventArgs CreateAdded(Int64 managedId)
        {
            return new ManagedEntityLifecycleEventArgs(managedId, true);
        }

        internal static ManagedEntityLifecycleEventArgs CreateRemoved(Int64 managedId)
        {
            return new ManagedEntityLifecycleEventArgs(managedId, false);
        }


    }
}
