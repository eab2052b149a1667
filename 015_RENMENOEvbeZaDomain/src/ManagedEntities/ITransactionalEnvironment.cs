/*
 * Gives an action running inside the repository access to values by property name, entity lookup
 * and an abort flag.
 */
namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public interface ITransactionalEnvironment
    {
        object GetValue(object source, string property);

        void SetValue(object target, string property, object value);

        IManagedEntity GetEntity(long managedId);

        bool IsAborted { get; }
    }
}
