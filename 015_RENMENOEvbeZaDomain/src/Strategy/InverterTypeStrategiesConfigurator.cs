/*
 * Assigns strategy objects to an inverter type based on its flags and calculation code. It makes
 * three independent choices: effective power, minimum MPP, and maximum DC power versus
 * temperature. Every strategy is a static singleton, so all configured inverter types share the
 * same instances.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Strategy
{
    public class InverterTypeStrategiesConfigurator : IInverterTypeStrategiesConfigurator
    {
        /// <summary>
        /// One instance fills both the DC and AC effective power slots of a reactive type.
        /// </summary>
        private static readonly IInvEffectivePowerStrategy reactiveInvEffectivePowerStrategy =
            new ReactiveInvEffectivePowerStrategy();

        private static readonly IInvEffectivePowerStrategy defaultInvEffectivePowerStrategy =
            new DefaultInvEffectivePowerStrategy();

        private static readonly IInvMinMPPStrategy sunnyCentralReactivePowerMinMPPStrategy =
            new SunnyCentralReactivePowerMinMPPStrategy();

        private static readonly IInvMinMPPStrategy sunnyCentralDefaultMinMPPStrategy =
            new SunnyCentralDefaultMinMPPStrategy();

        private static readonly IInvMinMPPStrategy defaultMinMPPStrategy = new DefaultMinMPPStrategy();

        private static readonly IInvMaxDCPowerTempStrategy defaultInvMaxDcPowerTempStrategy =
            new DefaultInvMaxDCPowerTempStrategy();

        private static readonly IInvMaxDCPowerTempStrategy scCPInvMaxDCPowerTempStrategy =
            new SunnyCentralCPInvMaxDCPowerTempStrategy();

        private static readonly IInvMaxDCPowerTempStrategy scHE11InvMaxDCPowerTempStrategy =
            new SunnyCentralHE11InvMaxDCPowerTempStrategy();

        /// <summary>
        /// Overwrites all four strategy properties on each call, so calling it again after the
        /// flags change reconfigures the type; a null inverterType throws NullReferenceException.
        /// </summary>
        public void Configure(InverterType inverterType)
        {
            if (inverterType.IsUtilizingReacPower)
            {
                inverterType.EffectivePowerDCStrategy = reactiveInvEffectivePowerStrategy;
                inverterType.EffectivePowerACStrategy = reactiveInvEffectivePowerStrategy;
            }
            else
            {
                inverterType.EffectivePowerDCStrategy = defaultInvEffectivePowerStrategy;
                inverterType.EffectivePowerACStrategy = defaultInvEffectivePowerStrategy;
            }

            // The combined check must come first, or an IsSunnyCentral type using reactive power
            // would fall into the plain IsSunnyCentral branch.
            if (inverterType.IsSunnyCentral && inverterType.IsUtilizingReacPower)
                inverterType.MinMPPStrategy = sunnyCentralReactivePowerMinMPPStrategy;
            else if (inverterType.IsSunnyCentral)
                inverterType.MinMPPStrategy = sunnyCentralDefaultMinMPPStrategy;
            else
                inverterType.MinMPPStrategy = defaultMinMPPStrategy;

            // Codes other than the two temperature-dependent ones get the default. For example, an
            // IsSunnyCentral type without reactive power and with TemperatureDependentHE11 ends up
            // with the default effective power, SunnyCentralDefaultMinMPPStrategy and the HE11
            // temperature strategy.
            switch (inverterType.PInvDCCalculationCode)
            {
                case PInvDCCalculationCode.TemperatureDependentCP:
                    inverterType.MaxDCPowerTempStrategy = scCPInvMaxDCPowerTempStrategy;
                    break;
                case PInvDCCalculationCode.TemperatureDependentHE11:
                    inverterType.MaxDCPowerTempStrategy = scHE11InvMaxDCPowerTempStrategy;
                    break;
                default:
                    inverterType.MaxDCPowerTempStrategy = defaultInvMaxDcPowerTempStrategy;
                    break;
            }
        }
    }
}
