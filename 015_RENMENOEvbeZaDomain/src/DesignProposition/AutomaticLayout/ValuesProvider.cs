/*
 * Exposes layout values by reading them from a configuration object, with fixed fallbacks for two
 * optional limits; the generator arrays and subinstallations are plain settable state. Each
 * Config-backed getter reads Config on every access, so Config must be assigned before any of them
 * is used, and later changes to the configuration show through at once.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout
{
    /// <summary>
    /// Provides central, calculated values such as grid voltage, power factor and
    /// nominal power limits, taken from the layout configuration.
    /// </summary>
    public class ValuesProvider : IValuesProvider
    {
        public ILayoutConfiguration Config { get; set; }
        public Generator[] Generators { get; set; }
        public QYPGenerator[] GeneratorValues { get; set; }

        #region IValuesProvider Member

        public Location Location { get { return Config.Location; } }
        public double GridVoltage { get { return Config.GridVoltage; } }
        public double PowerFactor { get { return Config.PowerFactor; } }
        /// <summary>
        /// An unset imbalance limit becomes Double.MaxValue, so it acts as no practical limit.
        /// </summary>
        public double MaxImbalanceLoad { get { return Config.MaxImbalanceLoad ?? Double.MaxValue; } }
        /// <summary>
        /// An unset ratio maps to positive infinity rather than MaxValue; both stand for no limit.
        /// </summary>
        public double MaxEffectivePowerRatio { get { return Config.MaxEffectivePowerRatio ?? Double.PositiveInfinity; } }
        public double InvInvestmentRatio { get { return Config.InverterInvestmentRatio; } }
        public IGeneratorWeightedValue DynamicNomPowerMinimum { get { return Config.DynamicNomPowerMinimum; } }
        public double NomPowerRatioMax { get { return Config.NomPowerRatioMax; } }
        public Subinstallation[] Subinstallations { get; set; }

        #endregion
    }
}
