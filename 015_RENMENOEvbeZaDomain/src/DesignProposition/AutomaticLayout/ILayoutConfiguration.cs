/*
 * Declares the read-only settings for automatic layout: site, grid voltage and power factor,
 * optional limits on imbalance load and effective power ratio, nominal power ratio bounds, weather
 * data, recommendation options, inverter investment ratio, and caps on the number of proposals and
 * calculation threads.
 */
using System.Diagnostics.CodeAnalysis;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout
{
    public interface ILayoutConfiguration
    {
        Location Location { get; }
        PowerGrid PowerGrid { get; }
        double GridVoltage { get; }
        double PowerFactor { get; }
        double? MaxImbalanceLoad { get; }
        double? MaxEffectivePowerRatio { get; }

        IGeneratorWeightedValue DynamicNomPowerMinimum { get; }
        double NomPowerRatioMax { get; }

        WeatherData WeatherData { get; }

        bool IncludeVDECompatibilityCheck { get; }

        RecommendationType RecommendationType { get; }

        double InverterInvestmentRatio { get; }

        int MaximumNumberOfProposals { get; }
        int MaximumNumberOfCalculationThreads { get; }

        int QypIntervals { get; }
    }
}
