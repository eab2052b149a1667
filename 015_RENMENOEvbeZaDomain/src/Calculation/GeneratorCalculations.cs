/*
 * Converts between a module count and a generator MPP power for a module of given MPP power. It
 * also derives a module's temperature-corrected open-circuit and MPP voltages at minimum, maximum
 * and design cell temperature through CC_Formula. The voltages are returned in a
 * ResultContainerModVoltage, whose IsValid flag from ResultBase is left at its default.
 */
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.CalculationLib;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System;

namespace RENMENO.EvbeZa.Domain.Calculation
{
    public static class GeneratorCalculations
    {
        /// <summary>
        /// With inIsModulesCount true, inValue is a count and the result is a power, e.g. 12
        /// modules × 250 = 3000. Otherwise inValue is a power and the result is a count, e.g. 3000
        /// / 250 = 12. Math.Round rounds halves to even, so 625 / 250 = 2.5 gives 2.
        /// </summary>
        public static double CalculateGeneratorSizeProposal(double inValue, bool inIsModulesCount, double pModMPP)
        {
            double validValue = 0.0;
            if (inIsModulesCount)
            {
                validValue = pModMPP * inValue;
            }
            else
            {
                validValue = Math.Round((inValue / pModMPP), 0);

                // A power below half a module, or a negative one, rounds to 0 or less, so the
                // count is raised to 1.
                if (validValue <= 0)
                {
                    validValue = 1;
                }
            }

            return validValue;
        }

        public static ResultContainerModVoltage CalculateVoltagesPerModule(
            ModuleType module, 
            double tempCellMin, 
            double tempCellMax, 
            double tempCellDesign)
        {
            // Every voltage uses the cell temperature minus TEMPKORR, while TempMinAdjusted adds
            // TEMPKORR. Open-circuit voltage starts from UMod0 with its tolerance applied at
            // minimum temperature. The MPP minimum comes from the maximum temperature and the MPP
            // maximum from the minimum temperature.
            return new ResultContainerModVoltage
            {
                UMod0TK = CC_Formula.CalcTempVoltage(CC_Formula.CalcLeerlaufSpgMitToleranz(module.UMod0, module.ToleranceModU0),
                    tempCellMin - CC_Formula.TEMPKORR, module.TempModU0rel),
                UModMPPmin = CC_Formula.CalcTempVoltage(module.UModMPP, tempCellMax - CC_Formula.TEMPKORR, module.GetTempCoeffMPPVoltage()),
                UModMPPmax = CC_Formula.CalcTempVoltage(module.UModMPP, tempCellMin - CC_Formula.TEMPKORR, module.GetTempCoeffMPPVoltage()),
                TempMinAdjusted = tempCellMin + CC_Formula.TEMPKORR,
                UModMPPdes = CC_Formula.CalcTempVoltage(module.UModMPP, tempCellDesign - CC_Formula.TEMPKORR, module.GetTempCoeffMPPVoltage())
            };
        }

        public class ResultContainerModVoltage : ResultBase
        {
            public double UMod0TK { get; set; }
            public double UModMPPmin { get; set; }
            public double UModMPPmax { get; set; }
            public double TempMinAdjusted { get; set; }
            public double UModMPPdes { get; set; }
        }
    }
}
