/*
 * Internal contract that sets up strategies on a given inverter type.
 */
namespace RENMENO.EvbeZa.Domain.Strategy {
    using ProjectEntities;

    internal interface IInverterTypeStrategiesConfigurator {
        void Configure(InverterType inverterType);
    }
}
