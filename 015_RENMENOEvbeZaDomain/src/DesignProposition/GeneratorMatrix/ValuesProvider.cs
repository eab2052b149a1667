using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
    /// <summary>
    /// Class ValuesProvider.
    /// </summary>
    public class ValuesProvider : IValuesProvider
    {
        /// <summary>
        /// Gets or sets the config.
        /// </summary>
        /// <value>The config.</value>
        public IMatrixConfigurationReadable Config { get; set; }

        /// <summary>
        /// Gets or sets the generator.
        /// </summary>
        /// <value>The generator.</value>
        public Generator Generator { get; set; }

        /// <summary>
        /// Gets or sets the generator values.
        /// </summary>
        /// <value>The generator values.</value>
        public QYPGenerator GeneratorValues { get; set; }

        /// <summary>
        /// Gets the location.
        /// </summary>
        /// <value>The location.</value>
        public Location Location
        {
            // Config must be set before any of these pass-through getters is read; they do not
            // guard against null.
            get { return Config.Location; }
        }

        /// <summary>
        /// Gets the grid voltage.
        /// </summary>
        /// <value>The grid voltage.</value>
        public double GridVoltage
        {
            get { return Config.GridVoltage; }
        }

        /// <summary>
        /// Gets the power factor.
        /// </summary>
        /// <value>The power factor.</value>
        public double PowerFactor
        {
            get { return Config.PowerFactor; }
        }

        /// <summary>
        /// Gets the maximum imbalance load.
        /// </summary>
        /// <value>The maximum imbalance load.</value>
        public double MaxImbalanceLoad
        {
            // A missing maximum imbalance load is read as zero.
            get { return Config.MaxImbalanceLoad ?? 0; }
        }

        /// <summary>
        /// Gets the maximum effective power ratio.
        /// </summary>
        /// <value>The maximum effective power ratio.</value>
        public double MaxEffectivePowerRatio
        {
            // A missing ratio is read as unlimited, so any comparison against it passes; for
            // example 1.3 <= PositiveInfinity is always true.
            get { return Config.MaxEffectivePowerRatio ?? double.PositiveInfinity; }
        }

        /// <summary>
        /// Gets the inv investment ratio.
        /// </summary>
        /// <value>The inv investment ratio.</value>
        public double InvInvestmentRatio
        {
            get { return Config.InverterInvestmentRatio; }
        }

        /// <summary>
        /// Gets or sets the dynamic nom power minimum.
        /// </summary>
        /// <value>The dynamic nom power minimum.</value>
        public double DynamicNomPowerMinimum { get; set; }

        /// <summary>
        /// Gets the nom power ratio maximum.
        /// </summary>
        /// <value>The nom power ratio maximum.</value>
        public double NomPowerRatioMax
        {
            get { return Config.NomPowerRatioMax; }
        }

        /// <summary>
        /// Pmpps the check list.
        /// </summary>
        /// <value>The pmpp check list.</value>
        public double ChecklistPModMpp
        {
            get
            {
                // Each of the four PModMpp getters picks its source from its own flag, so
                // checklist, module range, column headers and preselection can use different
                // values at once. GeneratorValues is needed only when the flag is set, and
                // Generator with its PvModule only when it is not.
                if (Config.UseQypValuesForChecklistCalculation)
                {
                    return GeneratorValues.Pmpp_max;
                }
                return Generator.PvModule.PModMPP;
            }
        }

        /// <summary>
        /// Pmpps the calc module range.
        /// </summary>
        /// <value>The pmpp calc module range.</value>
        public double ModuleRangeCalculationPModMpp
        {
            get
            {
                if (Config.UseQypValuesForModuleRangeCalculation)
                {
                    return GeneratorValues.Pmpp_max;
                }
                return Generator.PvModule.PModMPP;
            }
        }

        /// <summary>
        /// Pmpps the column headers.
        /// </summary>
        /// <value>The pmpp column headers.</value>
        public double ColumnHeadersPModMpp
        {
            get
            {
                if (Config.UseQypValuesInColumnHeaders)
                {
                    return GeneratorValues.Pmpp_max;
                }
                return Generator.PvModule.PModMPP;
            }
        }

        /// <summary>
        /// Pmpps the preselection.
        /// </summary>
        /// <value>The pmpp preselection.</value>
        public double PreselectionPModMpp
        {
            get
            {
                if (Config.UseQypValuesForPreselection)
                {
                    return GeneratorValues.Pmpp_max;
                }
                return Generator.PvModule.PModMPP;
            }
        }
    }
}
