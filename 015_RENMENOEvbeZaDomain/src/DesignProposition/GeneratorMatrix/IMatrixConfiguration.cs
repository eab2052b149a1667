/*
 * Makes the generator matrix configuration writable by redeclaring most members of
 * IMatrixConfigurationReadable with setters. One object can then be filled in and handed on
 * through the read-only interface. DynamicNomPowerMinimum, NomPowerRatioMax,
 * IncludeVDECompatibilityCheck, RecommendationType and InverterInvestmentRatio stay read-only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    public interface IMatrixConfiguration : IMatrixConfigurationReadable
    {
        /// <summary>
        /// The new modifier hides the getter-only member. An implementing get/set property
        /// satisfies both interfaces.
        /// </summary>
        new Location Location { get; set; }
        new PowerGrid PowerGrid { get; set; }
        new double GridVoltage { get; set; }
        new double PowerFactor { get; set; }
        new double? MaxImbalanceLoad { get; set; }
        new double? MaxEffectivePowerRatio { get; set; }
        new double EtaFactorForPreFiltering { get; set; }

        new bool UseQypValuesForChecklistCalculation { get; set; }
        new bool UseQypValuesForModuleRangeCalculation { get; set; }
        new bool UseQypValuesForPreselection { get; set; }
        new bool UseQypValuesInColumnHeaders { get; set; }

        new bool IncludeNomPowerRatioCheck { get; set; }

        new WeatherData WeatherData { get; set; }

        new int QypIntervals { get; set; }

        new int MaxColumnSearchToRightCount { get; set; }

        /// <summary>
        /// The query delegates are settable, so the matrix can call them to fetch data instead of
        /// holding copied values.
        /// </summary>
        new Func<Tuple<double, double, double>> FnQueryPowerOnPhases { get; set; }

        new Func<bool> FnQueryProjectUsesThreePhasesLayout { get; set; }

        new Func<IEnumerable<Generator>> FnQueryAllInvolvedGenerators { get; set; }
    }
}
