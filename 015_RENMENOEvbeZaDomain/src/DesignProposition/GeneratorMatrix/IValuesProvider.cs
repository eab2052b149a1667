using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    // Optimization: it's more performant to hand over the values directly instead of the whole object
    // (no property lookup by reflection etc. necessary)
    public interface IValuesProvider
    {
        /// <summary>
        /// Module MPP power, chosen per purpose according to the UseQypValues switches of the
        /// configuration.
        /// </summary>
        double ChecklistPModMpp { get; }
        double ColumnHeadersPModMpp { get; }

        IMatrixConfigurationReadable Config { get; set; }

        Generator Generator { get; set; }
        QYPGenerator GeneratorValues { get; set; }

        Location Location { get; }
        double GridVoltage { get; }
        double PowerFactor { get; }
        double MaxImbalanceLoad { get; }
        double MaxEffectivePowerRatio { get; }
        double InvInvestmentRatio { get; }
        /// <summary>
        /// Weighted value reduced to a number for the current generator.
        /// </summary>
        double DynamicNomPowerMinimum { get; }
        double NomPowerRatioMax { get; }
        double ModuleRangeCalculationPModMpp { get; }
        double PreselectionPModMpp { get; }
    }
}
