/*
 * Kinds of managed entity change: a value set, or a child added or removed.
 */
namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public enum ManagedEntityChangedAction
    {
        ValueChanged, ChildAdded, ChildRemoved
    }
}
