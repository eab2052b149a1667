/*
 * Declares a configurator that applies configuration to any object.
 */
namespace RENMENO.EvbeZa.Domain.ManagedEntities
{
    public interface IEntityConfigurator
    {
        void Configure(object toConfigure);
    }
}
