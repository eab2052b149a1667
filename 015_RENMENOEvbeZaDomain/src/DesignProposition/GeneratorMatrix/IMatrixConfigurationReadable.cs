/*
 * Exposes the read-only settings the generator matrix works from. These are site and grid values,
 * optional limits, nominal power ratio bounds, a pre-filtering efficiency factor, and flags
 * choosing where quick-yield values are used. It also carries weather data, recommendation options
 * and a column search limit.
 */
using System;
using System.Collections.Generic;

using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    public interface IMatrixConfigurationReadable
    {
        Location Location { get; }
        PowerGrid PowerGrid { get; }
        double GridVoltage { get; }
        double PowerFactor { get; }
        double? MaxImbalanceLoad { get; }
        double? MaxEffectivePowerRatio { get; }
        IGeneratorWeightedValue DynamicNomPowerMinimum { get; }
        double NomPowerRatioMax { get; }
        double EtaFactorForPreFiltering { get; }

        bool UseQypValuesForChecklistCalculation { get; }
        bool UseQypValuesForModuleRangeCalculation { get; }
        bool UseQypValuesForPreselection { get; }
        bool UseQypValuesInColumnHeaders { get; }

        bool IncludeNomPowerRatioCheck { get; }

        WeatherData WeatherData { get; }

        bool IncludeVDECompatibilityCheck { get; }

        RecommendationType RecommendationType { get; }

        double InverterInvestmentRatio { get; }

        int QypIntervals { get; }

        int MaxColumnSearchToRightCount { get; }

        /// <summary>
        /// These delegates are called to obtain power on the three phases as a tuple, whether a
        /// three-phase layout is used, and the involved generators.
        /// </summary>
        Func<Tuple<double, double, double>> FnQueryPowerOnPhases { get; }

        Func<bool> FnQueryProjectUsesThreePhasesLayout { get; }

        Func<IEnumerable<Generator>> FnQueryAllInvolvedGenerators { get; }
    }
}
