/*
 * Declares creating managed entities by type and attaching existing ones.
 */
namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public interface IManagedEntityFactory
    {
        T Get<T>() where T : IManagedEntity;
        void Attach(IManagedEntity unattachedEntity);
    }
}
