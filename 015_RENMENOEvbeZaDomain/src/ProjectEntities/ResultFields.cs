/*
 * Names the design result fields, from module count and generator peak through yields and losses
 * to consumption and power factor.
 */
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Utilities;


namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    public enum ResultFields
    {
        ModuleCount, GeneratorPeak, InverterCount, ACNominalPower, ACEffectivePower, EffectivePowerRatio,
        YearlyEnergyYield, EnergyUsability, InvEffectiveness, PerformanceRatio, SpecEnergyYield,
        CableLosses, ImbalanceLoad, SelfConsumption, ConsumptionRatio, PowerFactor
    }
}
