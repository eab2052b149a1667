/*
 * Sizes the PV strings on each inverter input. It takes the module count assigned to a
 * subgenerator and splits it, per inverter, into a number of strings and a number of modules per
 * string for every input, aiming for a total as close to the requested count as possible. The
 * single-module CalculateSubgeneratorSize first gets each input's string ceiling. It then makes
 * repeated passes through the private FindOptimumForStrings, handing what one input leaves over to
 * the next and keeping the candidate whose total is nearest. The array overload runs it once per
 * module type. The other static helpers are small formulas for voltages, currents, power, area and
 * module ranges, and most of them delegate to CC_Formula.
 */
using System;
using RENMENO.EvbeZa.CalculationLib;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Calculation
{
    public static class SubgeneratorCalculations
    {
        /// <summary>
        /// Holds one entry per inverter input in StringsCount and ModulesPerString; both arrays are
        /// allocated with the given size and start filled with zeros. Each caller sets ModulesTotal
        /// itself.
        /// </summary>
        public class ResultStringSize : ResultBase
        {
            public ResultStringSize(int size)
            {
                this.StringsCount = new int[size];
                this.ModulesPerString = new int[size];
            }

            public int[] StringsCount { get; set; }
            public int[] ModulesPerString { get; set; }

            public int ModulesTotal { get; set; }
        }

        /// <summary>
        /// Runs the single-module sizing once per module type, one type per inverter input, limited
        /// to the smaller of InputCount and module.Length. modulesCount, modulesMin, modulesMax and
        /// uModMPPdes must each have at least that many entries. Only input 0 is taken from each
        /// inner result, and ModulesTotal here is the sum of strings × modules per string over
        /// those entries.
        /// </summary>
        public static ResultStringSize CalculateSubgeneratorSize(
            InverterType inverter,
            int inverterCount,
            double powerFactor,
            ModuleType[] module,
            int[]        modulesCount,
            int[]        modulesMin,
            int[]        modulesMax,
            double[]     uModMPPdes)
        {
            var inputCount = inverter.InputCount;
            if (module.Length < inverter.InputCount)
            {
                inputCount = module.Length;
            }

            var ret = new ResultStringSize(inputCount);
            for (int i = 0; i < inputCount; i++)
            {
                var maxString = CalculateSubgeneratorSize(
                    inverter,
                    inverterCount,
                    powerFactor,
                    module[i],
                    modulesCount[i],
                    modulesMin[i],
                    modulesMax[i],
                    uModMPPdes[i]);

                ret.StringsCount[i]    = maxString.StringsCount[0];
                ret.ModulesPerString[i] = maxString.ModulesPerString[0];
                ret.ModulesTotal      += maxString.StringsCount[0] * maxString.ModulesPerString[0];
            }

            return ret;
        }

        /// <summary>
        /// Works per inverter. modulesCount / inverterCount is integer division, so an
        /// inverterCount of 0 throws, and the quotient is the module budget of one inverter, spread
        /// across its inputs. sumModules multiplies back by inverterCount to compare against
        /// modulesCount. modulesMin and modulesMax bound the modules per string.
        /// </summary>
        public static ResultStringSize CalculateSubgeneratorSize(
            InverterType inverter,
            int inverterCount,
            double powerFactor,
            ModuleType   module,
            int          modulesCount,
            int          modulesMin, // per string
            int          modulesMax, // per string
            double       uModMPPdes)
        {
            var inputCount = inverter.InputCount;
            var ret = new ResultStringSize(inputCount);
            // With no modules, the result keeps its all-zero arrays and ModulesTotal 0.
            if (modulesCount <= 0)
                return ret;

            var stringsCount = new int[inputCount];
            // Each input's string ceiling comes from CC_Formula.calcMaxCountStrings, using that
            // input's DC and short-circuit current limits and the module's MPP and short-circuit
            // currents.
            for (var i = 0; i < inputCount; i++)
            {
                stringsCount[i] = CC_Formula.calcMaxCountStrings(
                    inverter.IInvDCMax[i],
                    inverter.IInvSCMax[i],
                    module.IModMPP,
                    module.IModSC);
            }
            var anzStringsStd = new int[inputCount];
            var anzModPerStringStd = new int[inputCount];
            var modulePerStringNorm = modulesCount / inverterCount;
            // The starting tolerance is one inverter's share. The first candidate is accepted
            // anyway through ModulesTotal == 0, and later candidates must come strictly closer to
            // modulesCount.
            var differenceToModuleNumber = modulePerStringNorm;
            ret.ModulesTotal = 0;
            int sumModules;
            // Input 0 is capped by anzStringMaxWR, which starts at its own ceiling and drops each
            // pass; reading stringsCount[0] needs InputCount of at least 1.
            var anzStringMaxWR = stringsCount[0];

            // Each pass re-splits the per-inverter budget input by input, and the remainder of one
            // input becomes the budget of the next.
            do // over string number
            {
                sumModules = 0;

                modulePerStringNorm = modulesCount / inverterCount;
                for (int i = 0; i < inputCount; i++)
                {
                    if (i > 0)
                        anzStringMaxWR = stringsCount[i];
                    anzStringsStd[i] = 0;
                    anzModPerStringStd[i] = 0;

                    // Only a remainder above modulesMin is optimised. The private overload checks
                    // string current against the input's DC current limit and breaks ties by
                    // closeness to UInvDCnom.
                    if (modulePerStringNorm > modulesMin)
                    {
                        FindOptimumForStrings(
                            modulePerStringNorm,
                            modulesMin,
                            modulesMax,
                            anzStringMaxWR,
                            module.IModMPP,
                            inverter.IInvDCMax[i],
                            inverter.GetEffectivePowerDC(powerFactor),
                            uModMPPdes,
                            inverter.UInvDCnom,
                            true,
                            ref anzModPerStringStd[i],
                            ref anzStringsStd[i]);
                    }
                    else
                    {
                        // A remainder at or below modulesMin still gives input 0 one string of
                        // that many modules, or one module if nothing is left, while later inputs
                        // stay empty.
                        if (i == 0)
                        {
                            anzStringsStd[i] = 1;
                            if (modulePerStringNorm != 0)
                                anzModPerStringStd[i] = modulePerStringNorm;
                            else
                                anzModPerStringStd[i] = 1;
                        }
                        else
                        {
                            anzStringsStd[i]      = 0;
                            anzModPerStringStd[i] = 0;
                        }
                    }

                    // sumModules counts across all inverters, while modulePerStringNorm keeps what
                    // remains of one inverter for its next input.
                    sumModules       += anzModPerStringStd[i] * anzStringsStd[i] * inverterCount;
                    modulePerStringNorm -= anzModPerStringStd[i] * anzStringsStd[i];
                }

                // The candidate replaces the stored one on the first pass, while ModulesTotal is
                // still 0, or when it is strictly closer to modulesCount; at equal distance the
                // earlier one stays.
                if (ret.ModulesTotal == 0 || Math.Abs(modulesCount - sumModules) < differenceToModuleNumber)
                {
                    differenceToModuleNumber = Math.Abs(modulesCount - sumModules);
                    ret.ModulesTotal          = sumModules;

                    for (var i = 0; i < inputCount; i++)
                    {
                        ret.ModulesPerString[i] = anzModPerStringStd[i];
                        ret.StringsCount[i]    = anzStringsStd[i];
                    }
                }

                // The next pass allows input 0 one string fewer than it just used, pushing modules
                // onto later inputs. For example, 3 strings now means a cap of 2, then 1, and a
                // cap of 0 ends the loop. The loop also ends on an exact match or when the
                // inverter has one input, so a one-input inverter gets exactly one pass.
                anzStringMaxWR = anzStringsStd[0] - 1;
                anzStringsStd[0] = 0;
                anzModPerStringStd[0] = 0;
            } while (anzStringMaxWR > 0 && differenceToModuleNumber != 0 && inputCount > 1);

            // A second search runs only if the total is still off, the last input got no strings,
            // and one inverter's share exceeds modulesMin for every input but the first. It
            // reserves modulesMin for each of those inputs, lets input 0 work within the rest, and
            // lowers that limit by one module per pass.
            if (differenceToModuleNumber > 0 && ret.StringsCount[inputCount - 1] == 0
                && modulesCount / inverterCount > modulesMin * (inputCount - 1))
            {
                sumModules          = 0;
                // Example: 30 modules per inverter, modulesMin 8 and three inputs give
                // modulesInput0 = 30 - 8 × 2 = 14.
                modulePerStringNorm = modulesCount / inverterCount - modulesMin * (inputCount - 1);
                var modulesInput0 = modulePerStringNorm;

                do
                {
                    sumModules = 0;
                    modulePerStringNorm = modulesInput0;
                    for (var i = 0; i < inputCount; i++)
                    {
                        anzStringsStd[i] = 0;
                        anzModPerStringStd[i] = 0;
                        // Unlike the first search, the optimiser also runs at exactly modulesMin,
                        // and each input uses its full string ceiling; a smaller remainder becomes
                        // one string holding all of it.
                        if (modulePerStringNorm >= modulesMin)
                            FindOptimumForStrings(modulePerStringNorm, modulesMin, modulesMax, stringsCount[i], module.IModMPP, inverter.IInvDCMax[i], inverter.GetEffectivePowerDC(powerFactor), uModMPPdes, inverter.UInvDCnom, true, ref anzModPerStringStd[ i], ref anzStringsStd[i]);
                        else
                        {
                            anzStringsStd[i] = 1;
                            anzModPerStringStd[i] = modulePerStringNorm;
                        }

                        sumModules += anzModPerStringStd[i] * anzStringsStd[i] * inverterCount;
                        modulePerStringNorm   -= anzModPerStringStd[i] * anzStringsStd[i];

                        // Continuing the example, if input 0 uses 12 of its 14 modules, the next
                        // input starts from 14 - 12 + (30 - 14) = 18.
                        if (i == 0)
                        {
                            // Gives the later inputs every module that input 0 did not take.
                            modulePerStringNorm += modulesCount / inverterCount - modulesInput0;
                        }
                    }

                    if (ret.ModulesTotal == 0 || Math.Abs(modulesCount - sumModules) < differenceToModuleNumber)
                    {
                        differenceToModuleNumber = Math.Abs(modulesCount - sumModules);
                        ret.ModulesTotal          = sumModules;

                        for (int i = 0; i < inputCount; i++)
                        {
                            ret.ModulesPerString[i] = anzModPerStringStd[i];
                            ret.StringsCount[i] = anzStringsStd[i];
                        }
                    }
                    // The loop stops when modulesInput0 reaches 0, on an exact total, or when
                    // there is only one input.
                    modulesInput0--;
                } while (modulesInput0 > 0 && differenceToModuleNumber != 0 && inputCount > 1);
            }

            // When inverter.IsSunnyTripower is set, input 0 holds more than two strings and input
            // 1 has none, one string moves to input 1 with the same modules per string. The total
            // is therefore unchanged: 4 × 10 on input 0 becomes 3 × 10 plus 1 × 10.
            if (inverter.IsSunnyTripower && ret.StringsCount != null && ret.StringsCount.Length > 1 && ret.StringsCount[0] > 2 && ret.StringsCount[1] == 0)
            {
                //start from "the other direction"
                ret.StringsCount[0]--;
                ret.StringsCount[1] = 1;
                ret.ModulesPerString[1] = ret.ModulesPerString[0];
            }

            return ret;
        }

        /// <summary>
        /// Calculates the number of Modules and number of Strings (best values for input voltage and current)
        /// </summary>
        /// <param name="minModules"></param>
        /// <param name="maxModules"></param> 
        /// <param name="moduleNumber"></param> number of modules which are used for this input
        /// <param name="maxAnzStringWR"></param>
        /// <param name="modMPPStrom"></param>
        /// <param name="maxDCStromWR"></param>
        /// <param name="nennSpgWR"></param>
        /// <param name="anzModulePerString"></param>
        /// <param name="anzStrings"></param>
        public static void FindOptimumForStrings(int moduleNumber, int minModules, int maxModules, int maxAnzStringWR, double modMPPStrom, double maxDCStromWR, double designMPPSpg, double nennSpgWR, ref int anzModulePerString, ref int anzStrings)
        {
            // Forwards to the voltage-only overload with startMaxStrings true, so the search
            // begins at maxAnzStringWR strings.
            FindOptimumForStrings(moduleNumber, minModules, maxModules, maxAnzStringWR, designMPPSpg, nennSpgWR, true, ref anzModulePerString, ref anzStrings);
        }

        /// <summary>
        /// Tries module counts from maxModules down to minModules and string counts from 1 up to
        /// maxAnzStringWR. It keeps the layout that uses the most modules without exceeding
        /// moduleNumber, provided its string current stays within the input limit. If nothing
        /// passes, the fallback is one string of minModules.
        /// </summary>
        private static void FindOptimumForStrings(int moduleNumber, int minModules, int maxModules, int maxAnzStringWR, double modMPPStrom, double maxDCStromWR, double maxDCLeistungWR/*( for TLD)*/, double designMPPSpg, double nennSpgWR, bool checkForDCvoltage, ref int anzModulePerString, ref int anzStrings)
        {
            anzModulePerString = minModules;
            anzStrings = 1;
            double differenceToVoltage = Math.Abs(nennSpgWR - (anzModulePerString * designMPPSpg));

            for (var curAnzMod = maxModules; curAnzMod >= minModules; curAnzMod--)
            {
                for (var curAnzString = 1; curAnzString <= maxAnzStringWR; curAnzString++)
                {
                    // Example: moduleNumber 20, 8 to 12 modules per string, up to 2 strings. 12 ×
                    // 1 replaces the 8 × 1 start, 12 × 2 = 24 is too many, single strings of 11
                    // and 10 fall short of 12, and 10 × 2 = 20 wins. 9 or 8 per string never reach
                    // 20. This assumes the current fits.
                    if (curAnzMod * curAnzString <= moduleNumber && curAnzMod * curAnzString >= anzModulePerString * anzStrings)
                    {
                        // The current ceiling is whatever CalculateMaxCurrentForInverterInput
                        // returns, which is maxDCStromWR.
                        var maxCurrInv = CalculateMaxCurrentForInverterInput(0, maxDCLeistungWR, maxDCStromWR, designMPPSpg * curAnzMod);
                        var generatorCurrent = CalculateGeneratorCurrent(modMPPStrom, curAnzString);

                        var divToVoltage = Math.Abs(nennSpgWR - (curAnzMod * designMPPSpg));
                        bool condition;
                        // A layout with the same module total as the current best must also be
                        // strictly closer to nennSpgWR at design MPP voltage. A larger total wins
                        // on current alone. With checkForDCvoltage false, an equal total also wins
                        // on current alone.
                        if (checkForDCvoltage && (curAnzMod * curAnzString) == (anzModulePerString * anzStrings))
                        {
                            condition = generatorCurrent <= maxCurrInv && differenceToVoltage > divToVoltage;
                        }
                        else
                        {
                            condition = generatorCurrent <= maxCurrInv;
                        }

                        if (condition)
                        {
                            differenceToVoltage   = divToVoltage;
                            anzModulePerString   = curAnzMod;
                            anzStrings           = curAnzString;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// First derives a target count of modules per string: the quotient nennSpgWR /
        /// designMPPSpg truncated, so the design voltage stays at or below nominal, then clamped
        /// into minModules..maxModules. It then chooses the string count.
        /// </summary>
        public static void FindOptimumForStrings(int moduleNumber, int minModules, int maxModules, int maxAnzStringWR, double designMPPSpg, double nennSpgWR, bool startMaxStrings, ref int anzModulePerString, ref int anzStrings)
        {
            var minMaxModulen = (int)Math.Abs((nennSpgWR / designMPPSpg)); // number of modules corresponding to the MaxPowerPoint voltage

            if (minMaxModulen > maxModules)
            {
                minMaxModulen = maxModules;
            }
            else if (minMaxModulen < minModules)
            {
                minMaxModulen = minModules;
            }

            // Fewer modules than that target fit on a single string.
            if (moduleNumber < minMaxModulen) // only one string is necessary for this design
            {
                anzStrings = 1;
                anzModulePerString = moduleNumber;
                return;
            }

            anzModulePerString = 0;
            // Example: nennSpgWR 600 and designMPPSpg 35 give 17, and 40 modules with up to 3
            // strings give 40 / 3 = 13 ≤ 17, so 3 strings of 13. Starting from the maximum returns
            // it whenever it fits. Fewer strings only raise the per-string count, so if it doesn't
            // fit, the loop ends with anzStrings 0 and anzModulePerString equal to moduleNumber. A
            // maxAnzStringWR of 0 divides by zero and throws.
            if (startMaxStrings)
            {
                anzStrings = maxAnzStringWR;
                do
                {
                    anzModulePerString = Math.Abs(moduleNumber / anzStrings);
                    if (anzModulePerString <= minMaxModulen)
                        return;
                    anzStrings = anzStrings - 1;
                } while (anzStrings > 0);
            }
            else
            {
                // Counting up from one string returns the fewest strings that bring the per-string
                // count to the target or below. In the example, 40 and 20 are too many and 13
                // fits, so again 3 strings. If no count up to maxAnzStringWR fits, anzStrings ends
                // at maxAnzStringWR + 1.
                anzStrings = 1;
                do
                {
                    anzModulePerString = Math.Abs(moduleNumber / anzStrings);
                    if (anzModulePerString <= minMaxModulen)
                        return;
                    anzStrings = anzStrings + 1;
                } while (anzStrings <= maxAnzStringWR);
            }
        }

        public static double CalculateGenArea(int ModulesGen, double ModuleLength, double ModuleWidth)
        {
            // Each module's length and width are increased by 0.01, in the units passed in, before
            // CC_Formula computes the area for ModulesGen modules.
            return CC_Formula.CalcGeneratorArea(ModuleLength + 0.01, ModuleWidth + 0.01, ModulesGen);
        }

        public static int CalculateNumberOfModules(int stringsCount, int modulesPerString)
        {
            return stringsCount * modulesPerString;
        }

        public static void CalculateRangeModulesPerString(double uSysMax, double uInvPVmin, double uModMPPmin, double uMod0, out int modulesPerStringMin, out int modulesPerStringMax)
        {
            // The minimum is uInvPVmin / uModMPPmin rounded up, and the maximum is uSysMax / uMod0
            // rounded down. Both are at least 1, and if they cross the minimum drops to the
            // maximum. For example, 150 / 28 = 5.36 gives 6 and 1000 / 45 = 22.2 gives 22.
            modulesPerStringMin = (int)Math.Ceiling(uInvPVmin / uModMPPmin);
            if (modulesPerStringMin < 1)
                modulesPerStringMin = 1;
            modulesPerStringMax = (int)Math.Floor(uSysMax / uMod0);
            if (modulesPerStringMax < 1)
                modulesPerStringMax = 1;

            if (modulesPerStringMax < modulesPerStringMin)
                modulesPerStringMin = modulesPerStringMax;
        }

        public static double CalculateStringsCount(InverterType inverter, int inputNo, ModuleType module)
        {
            // inputNo must be a valid index into both IInvDCMax and IInvSCMax.
            return CalculateStringsCount(inverter.IInvDCMax[inputNo], inverter.IInvSCMax[inputNo], module.IModMPP, module.IModSC);
        }

        public static double CalculateStringsCount(double iInvDCmax, double? iInvSCmax, double iModMPP, double iModK)
        {
            return CC_Formula.calcMaxCountStrings(iInvDCmax, iInvSCmax, iModMPP, iModK);
        }

        public class ResultContainerStringVoltage : ResultBase
        {
            public double UGen0TK { get; set; }
            public double UGenMPPmin { get; set; }
            public double UGenMPPmax { get; set; }
            public double UGenMPPdes { get; set; }
        }

        public static ResultContainerStringVoltage CalculateVoltagesPerString(double uMod0Tmin, double uModMPPmin, double uModMPPmax, double uModMPPdes, double modulesPerString)
        {
            // UGen0TK is rounded up. The three MPP voltages use Math.Round's default
            // round-half-to-even rule, so 60.5 becomes 60.
            return new ResultContainerStringVoltage()
            {
                UGen0TK    = Math.Ceiling(uMod0Tmin * modulesPerString),
                UGenMPPmin = Math.Round(uModMPPmin * modulesPerString),
                UGenMPPmax = Math.Round(uModMPPmax * modulesPerString),
                UGenMPPdes = Math.Round(uModMPPdes * modulesPerString)
            };
        }

        /// <summary>
        /// Returns iInvMax as given; the private FindOptimumForStrings compares string current
        /// against this value.
        /// </summary>
        public static double CalculateMaxCurrentForInverterInput(double loadingRatio, double pInvDCmax, double iInvMax, double uGenMPPdes)
        {
            return iInvMax;
        }

        public static double CalculateGeneratorCurrent(double iModMPP, double stringCount)
        {
            return CC_Formula.CalcStringCurrent(iModMPP, stringCount);
        }

        /// <summary>
        /// Berechnung der Generatorleistung in W aus der ggf. reduzierten Modulleistung pModMPPred 
        /// bei vorgegebener Serienmodulzahl modulesPerString nach EvbeZa 1.0.
        /// </summary>
        /// <param name="pModMPP"> Modul STC-Typenleistung in W</param>
        /// <param name="modulesPerString"> Anzahl der in Serie geschalteten PV-Module in einem Strang</param>
        /// <param name="stringCount"> Anzahl der parallel geschalteten PV-Stränge</param>
        public static double CalculateGeneratorPower(double pModMPP, int modulesPerString, int stringCount)
        {
            return CC_Formula.CalcStringPower(pModMPP, modulesPerString, stringCount);
        }

        public static double CalculateLoadingRatio(double pGen, double pTotalDC)
        {
            // This is plain double division, so a pTotalDC of 0 gives infinity or NaN instead of
            // throwing. Example: 5500 / 5000 = 1.1.
            return pGen/pTotalDC;
        }

        public static double CalculateMaxCurrentShortCircuit(double iModSC, int stringCount)
        {
            // Example: 9.5 per module times 3 strings gives 28.5.
            return iModSC * stringCount;
        }
    }
}
