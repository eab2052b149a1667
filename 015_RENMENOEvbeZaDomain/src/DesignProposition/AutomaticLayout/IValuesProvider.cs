/*
 * Supplies automatic layout with its configuration, the generators with their quick-yield values,
 * the subinstallations, and site and grid values.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;

namespace RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout
{
    public interface IValuesProvider
    {
        ILayoutConfiguration Config { get; }

        Generator[] Generators { get; }
        QYPGenerator[] GeneratorValues { get; }

        Location Location { get; }
        double GridVoltage { get; }
        double PowerFactor { get; }
        /// <summary>
        /// Unlike ILayoutConfiguration, which declares these limits as nullable, this interface
        /// exposes them as plain doubles.
        /// </summary>
        double MaxImbalanceLoad { get; }
        double MaxEffectivePowerRatio { get; }

        double InvInvestmentRatio { get; }

        Utilities.IGeneratorWeightedValue DynamicNomPowerMinimum { get; }
        double NomPowerRatioMax { get; }

        Subinstallation[] Subinstallations { get; }
    }
}
