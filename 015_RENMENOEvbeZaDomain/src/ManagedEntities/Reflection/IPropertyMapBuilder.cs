/*
 * Declares an empty interface with no members to implement.
 */
namespace RENMENO.EvbeZa.Domain.ManagedEntities.Reflection
{
    public interface IPropertyMapBuilder
    {
    }
}
