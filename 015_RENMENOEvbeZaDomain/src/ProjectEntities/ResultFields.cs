using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Extensions;
using RENMENO.EvbeZa.Domain.Quantities;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Resources.DomainStrings;


namespace RENMENO.EvbeZa.Domain.ProjectEntities
{
    /// <summary>
    /// Result values that can be chosen for display or comparison.
    /// </summary>
    public enum ResultFields
    {
        ModuleCount, GeneratorPeak, InverterCount, ACNominalPower, ACEffectivePower, EffectivePowerRatio,
        YearlyEnergyYield, EnergyUsability, InvEffectiveness, PerformanceRatio, SpecEnergyYield,
        CableLosses, ImbalanceLoad, SelfConsumption, ConsumptionRatio, PowerFactor
    }
}
