/*
 * Static helpers that build and rank inverter proposals for a subinstallation, plus the result
 * types they fill. A lower nominal-power bound is worked out from location and inverter data or
 * from weighted generator values. That bound and the module data go to
 * ProposalFinderHelp.GetAllProposals. The proposals it returns are ranked by fewest remaining
 * modules, then by fewest inverters. Further helpers derive an inverter count from DC powers,
 * scale values to totals, and form a power ratio and a productivity figure.
 * ResultContainerProposalValues holds one proposal, and its SetStringValues methods fill it input
 * by input.
 */
namespace RENMENO.EvbeZa.Domain.Calculation
{
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class SubinstallationCalculations
    {
        /// <summary>
        /// Berechnet den Nominal-Power-Ratio unter Berücksichtigung von Weighted Values.
        /// </summary>
        /// <param name="countGenerators">Anzahl der Generatoren im Generatornenngruppe.</param>
        /// <param name="nomPowerFromDyn">Enthält die Generator Weighted Values (Rohwerte).</param>
        /// <param name="nomPowerFrom">Den von An-Berechnung geplanten Wert.</param>
        public static double CalculateNomPowerRatioForProposal(int countGenerators, IGeneratorWeightedValue nomPowerFromDyn, double nomPowerFrom)
        {
            double num = 0.0;
            // Reads the weighted value three times, each time with one argument set to 1.0 and the
            // others to 0.0, and keeps the largest. The result is then capped by nomPowerFrom, so
            // readings 85, 92 and 88 against nomPowerFrom 90 give 90.
            num = nomPowerFromDyn.GetValue(1.0, 0.0, 0.0);
            num = Math.Max(num, nomPowerFromDyn.GetValue(0.0, 1.0, 0.0));
            num = Math.Max(num, nomPowerFromDyn.GetValue(0.0, 0.0, 1.0));
            return Math.Min(num, nomPowerFrom);
        }

        /// <summary>
        /// Turns the weighted input into one bound with CalculateNomPowerRatioForProposal, then
        /// uses the overload that takes a plain nomPowerFrom.
        /// </summary>
        public static ResultContainerProposalValues CalculateSubgeneratorProposal(InverterType inverter, double powerFactor, ModuleType[] module, int[] modulesCount, double[] uModMPPdes, double[] uModMPPmin, double[] uMod0Tmin, IGeneratorWeightedValue nomPowerFromDyn, double nomPowerFrom, double nomPowerTo)
        {
            double num = CalculateNomPowerRatioForProposal(module.Length, nomPowerFromDyn, nomPowerFrom);
            return CalculateSubgeneratorProposal(inverter, powerFactor, module, modulesCount, uModMPPdes, uModMPPmin, uMod0Tmin, num, nomPowerTo);
        }

        public static ResultContainerProposalValues CalculateSubgeneratorProposal(InverterType inverter, double powerFactor, ModuleType[] module, int[] modulesCount, double[] uModMPPdes, double[] uModMPPmin, double[] uMod0Tmin, double nomPowerFrom, double nomPowerTo)
        {
            List<ResultContainerProposalValues> allProposals = new List<ResultContainerProposalValues>();
            // Returns null when the finder gives null or an empty list; otherwise it returns the
            // single best-ranked proposal.
            allProposals = ProposalFinderHelp.GetAllProposals(inverter, powerFactor, module, modulesCount, uModMPPdes, uModMPPmin, uMod0Tmin, nomPowerFrom, nomPowerTo);
            ResultContainerProposalValues values2 = null;
            if ((allProposals != null) && (allProposals.Count > 0))
            {
                List<ResultContainerProposalValues> source = allProposals;
                // Enumerable.OrderBy is a stable sort. Sorting first by InverterCount and then by
                // ModulesTotalRemain therefore ranks by fewest remaining modules, with fewer
                // inverters breaking ties. For example, (3 inverters, 2 left), (2, 2) and (1, 5)
                // rank as (2, 2), (3, 2), (1, 5).
                source = new List<ResultContainerProposalValues>(from x in source orderby x.InverterCount select x);
                // ModulesTotalRemain is ranked as the finder returned it; this overload does not
                // recompute it the way the list-returning overload does.
                IOrderedEnumerable<ResultContainerProposalValues> enumerable = from x in source orderby x.ModulesTotalRemain select x;
                values2 = enumerable.First<ResultContainerProposalValues>();
            }
            return values2;
        }

        /// <summary>
        /// Berechnet die Subprojektgenerator-Vorschläge unter Berücksichtigung von Weighted Values.
        /// </summary>
        /// <param name="nomPowerFromDyn">Enthält die Generator Weighted Values (Rohwerte).</param>
        /// <param name="nomPowerFrom">Den von An-Berechnung geplanten Wert.</param>
        public static List<ResultContainerProposalValues> CalculateSubgeneratorProposals(InverterType inverter, double powerFactor, ModuleType[] module, int[] modulesCount, double[] uModMPPdes, double[] uModMPPmin, double[] uMod0Tmin, IGeneratorWeightedValue nomPowerFromDyn, double nomPowerFrom, double nomPowerTo)
        {
            // Same conversion of the weighted input as the single-proposal wrapper, but the full
            // ranked list is returned.
            double num = CalculateNomPowerRatioForProposal(module.Length, nomPowerFromDyn, nomPowerFrom);
            return CalculateSubgeneratorProposals(inverter, powerFactor, module, modulesCount, uModMPPdes, uModMPPmin, uMod0Tmin, num, nomPowerTo);
        }

        public static List<ResultContainerProposalValues> CalculateSubgeneratorProposals(InverterType inverter, double powerFactor, ModuleType[] module, int[] modulesCount, double[] uModMPPdes, double[] uModMPPmin, double[] uMod0Tmin, double nomPowerFrom, double nomPowerTo)
        {
            List<ResultContainerProposalValues> allProposals = new List<ResultContainerProposalValues>();
            allProposals = ProposalFinderHelp.GetAllProposals(inverter, powerFactor, module, modulesCount, uModMPPdes, uModMPPmin, uMod0Tmin, nomPowerFrom, nomPowerTo);
            if ((allProposals != null) && (allProposals.Count > 0))
            {
                // Remaining modules are recomputed for each proposal, in place, as the sum of all
                // available module counts minus the modules that proposal uses. For example,
                // counts {20, 16} and ModulesTotal 30 give 6.
                int num = modulesCount.Sum();
                foreach (ResultContainerProposalValues values in allProposals)
                {
                    values.ModulesTotalRemain = num - values.ModulesTotal;
                }
                List<ResultContainerProposalValues> source = allProposals;
                // Same stable two-step sort as above: fewest remaining modules first, with fewer
                // inverters breaking ties, and every proposal is kept.
                source = new List<ResultContainerProposalValues>(from x in source orderby x.InverterCount select x);
                return new List<ResultContainerProposalValues>(from x in source orderby x.ModulesTotalRemain select x);
            }
            // An empty list, not null, is returned when the finder gives nothing.
            return new List<ResultContainerProposalValues>();
        }

        /// <summary>
        /// Berechnung der Wechselrichteranzahl.
        /// </summary>
        /// <param name="pGenDCmax">pGenDCmax oder alternativ modulesTotal * pModMPP.</param>
        public static int CalculateInverterCount(double pInvDCmax, double nomPowerFrom, double pGenDCmax)
        {
            int num = 0;
            // A zero inverter DC maximum skips the division, and the count then falls through to
            // the lower bound of 1.
            if (pInvDCmax != 0.0)
            {
                // nomPowerFrom is a percentage, and the factor is that fraction minus 0.005, so 90
                // gives 0.895. With pGenDCmax 10000 and pInvDCmax 3000, 8950 / 3000 = 2.98 rounds
                // up to 3 inverters.
                double num2 = (nomPowerFrom / 100.0) - 0.005;
                num = (int)Math.Ceiling((pGenDCmax * num2) / pInvDCmax);
            }
            // At least one inverter is returned, also when the generator power is zero or
            // negative.
            if (num < 1)
            {
                num = 1;
            }
            return num;
        }

        /// <summary>
        /// Same rule as the overload above, with the generator power taken as modulesTotal *
        /// pModMPP; 40 modules of 250 give 10000.
        /// </summary>
        public static int CalculateInverterCount(double pInvDCmax, double nomPowerFrom, double modulesTotal, double pModMPP)
        {
            int num = 0;
            if (pInvDCmax != 0.0)
            {
                double num2 = (nomPowerFrom / 100.0) - 0.005;
                num = (int)Math.Ceiling(((modulesTotal * pModMPP) * num2) / pInvDCmax);
            }
            if (num < 1)
            {
                num = 1;
            }
            return num;
        }

        public static ResultContainerTotalPower CalculateTotalValues(double PGenTotal, double PInvDC, double PInvAC, int ModulesGenTotal, double AreaGenTotal, int InverterCount)
        {
            // Each input value is multiplied by InverterCount; for example, PInvAC 5 with 3
            // inverters gives PSystemAC 15.
            ResultContainerTotalPower power = new ResultContainerTotalPower {
                PSystemDC = PInvDC * InverterCount,
                PSystemAC = PInvAC * InverterCount,
                PTotalDC = PGenTotal * InverterCount,
                ModulesTotal = ModulesGenTotal * InverterCount,
                Area = AreaGenTotal * InverterCount
            };
            return power;
        }

        public static double CalculateNominalPowerRatio(double PInvDC, double PGenTotal)
        {
            // Divides inverter DC power by generator power and rounds to two decimals, so 4600 /
            // 5000 gives 0.92.
            return Math.Round(PInvDC / PGenTotal, 2);
        }

        /// <summary>
        /// Minimale Nennleistung auf 70% begrenzen, wenn Faktor-EEG2012 = 0,7.
        /// </summary>
        public static double CalculateNominalPowerMin(Location loc, InverterType inverter, double factorEEG2012)
        {
            // factorEEG2012 is a fraction scaled to percent, so 0.7 caps the result at 70, while a
            // computed minimum below the cap is kept.
            double num = CalculateNominalPowerMin(loc, inverter);
            return Math.Min(num, (factorEEG2012 * 100.0));
        }

        /// <summary>
        /// Nennleistung berechnen und auf Nennleistung des Wechselrichters gegebenenfalls erhöhen.
        /// </summary>
        public static double CalculateNominalPowerMin(Location loc, InverterType inverter)
        {
            // Starts from the location's NomPowerFrom and shifts it by a non-zero inverter delta,
            // so 80 with delta 5 gives 85.
            double val = loc.NomPowerFrom;
            if (inverter.NomPowerDelta != 0)
            {
                val += inverter.NomPowerDelta;
            }
            // Only inverters flagged IsSunnyCentral that have one of these two calculation codes
            // are raised to the inverter's own NomPowerFrom. So 85 against 90 becomes 90, and a
            // null inverter value leaves it unchanged.
            if (inverter.IsSunnyCentral && ((inverter.PInvDCCalculationCode == RENMENO.EvbeZa.Domain.ProjectEntities.PInvDCCalculationCode.ACPower_AdjustACPowerRatio) || (inverter.PInvDCCalculationCode == RENMENO.EvbeZa.Domain.ProjectEntities.PInvDCCalculationCode.ACPowerMustContainACPowerNom)))
            {
                double num2 = val;
                int? nomPowerFrom = inverter.NomPowerFrom;
                if ((num2 < nomPowerFrom.GetValueOrDefault()) && nomPowerFrom.HasValue)
                {
                    val = inverter.NomPowerFrom.Value;
                }
            }
            return val;
        }

        public static double CalculateMaxACPower(double pGesamt, double maxNomPowerRatio, double etaEuropean)
        {
            return 123.456;
        }

        public static double CalculateProductivity(double yearlyEnergyYield, double pGen, double inverterCount, InverterType inverter, double invInvestmentPercentage)
        {
            // The divisor blends generator power and total inverter AC power, weighted by
            // invInvestmentPercentage as a fraction. With 0.2, pGen 10, 2 inverters and PInvACmax
            // 4 it is 8 + 1.6 = 9.6, so a yield of 9600 gives 1000.
            double d = (1.0 - invInvestmentPercentage) * pGen;
            double num2 = (invInvestmentPercentage * inverterCount) * inverter.PInvACmax;
            double num3 = d + num2;
            return (yearlyEnergyYield / num3);
        }

        /// <summary>
        /// One proposal: the inverter count, the module totals and, for each inverter input, its
        /// string layout; ToString renders it with German labels.
        /// </summary>
        public class ResultContainerProposalValues : ResultBase
        {
            public ResultContainerProposalValues(int inputCount)
            {
                // InverterCount starts at 1, and every input slot is filled with a new per-input
                // object, so the indexer never returns null.
                this.InverterCount = 1;
                this.ValuesPerInput = new SubinstallationCalculations.ResultContainerProposalValuesPerInput[inputCount];
                for (int i = 0; i < inputCount; i++)
                {
                    this.ValuesPerInput[i] = new SubinstallationCalculations.ResultContainerProposalValuesPerInput();
                }
            }

            public ResultContainerProposalValues(int inputCount, int inverterCount) : this(inputCount)
            {
                this.InverterCount = inverterCount;
            }

            public ResultContainerProposalValues(int inputCount, int inverterCount, int min, int max) : this(inputCount, inverterCount)
            {
                // Gives every input the same allowed string-length range.
                for (int i = 0; i < inputCount; i++)
                {
                    this.ValuesPerInput[i].MinStringLength = min;
                    this.ValuesPerInput[i].MaxStringLength = max;
                }
            }

            public SubinstallationCalculations.ResultContainerProposalValuesPerInput this[int index]
            {
                get
                {
                    // Index range is 0 to inputCount - 1; outside it the array access throws.
                    return this.ValuesPerInput[index];
                }
            }

            public double EfficiencyAdjusted { get; set; }

            public int InverterCount { get; set; }

            public int ModulesTotal { get; set; }

            public int ModulesTotalRemain { get; set; }

            public SubinstallationCalculations.ResultContainerProposalValuesPerInput[] ValuesPerInput { get; set; }

            public override string ToString()
            {
                // EfficiencyAdjusted is printed with four decimals and a percent sign, and each
                // input follows on its own line.
                string message = string.Concat(new object[] { "Anz. WR: ", this.InverterCount.ToString(), "; Anz. Module: ", this.ModulesTotal.ToString(), "; Rest: ", this.ModulesTotalRemain.ToString(), "; eff. WG: ", this.EfficiencyAdjusted.ToString("0.0000"), "%" });
                for (int i = 0; i < this.ValuesPerInput.Length; i++)
                {
                    message = message + "\r\nEingang " + i.ToString() + ": " + ValuesPerInput[i].ToString();
                }
                return message;
            }

            public void SetStringValues(SubgeneratorCalculations.ResultStringSize size, int generatorIndex, int remainModules)
            {
                for (int i = 0; i < ValuesPerInput.Length; i++)
                {
                    // Copies string counts and modules per string only for inputs the size arrays
                    // cover; inputs past their length keep their earlier values.
                    if ((size.StringsCount != null) && (size.StringsCount.Length > i))
                    {
                        this.ValuesPerInput[i].StringsCount = size.StringsCount[i];
                    }
                    if ((size.ModulesPerString != null) && (size.ModulesPerString.Length > i))
                    {
                        this.ValuesPerInput[i].ModulesPerString = size.ModulesPerString[i];
                    }
                    // An input with no modules per string is marked unconnected with -1, whatever
                    // generatorIndex was passed.
                    this.ValuesPerInput[i].GeneratorIndex = (this.ValuesPerInput[i].ModulesPerString > 0) ? generatorIndex : -1;
                }
                // Totals are overwritten here, whereas SetStringValuesSingleInput adds to them.
                this.ModulesTotal = size.ModulesTotal;
                this.ModulesTotalRemain = remainModules;
            }

            public void SetStringValuesSingleInput(int min, int max, SubgeneratorCalculations.ResultStringSize size, int inputNo, int generatorIndex, int remainModules)
            {
                this.ValuesPerInput[inputNo].MinStringLength = min;
                this.ValuesPerInput[inputNo].MaxStringLength = max;
                // Only element 0 of the size arrays is read. Calling this once per input adds up
                // ModulesTotal and ModulesTotalRemain across the inputs.
                this.ValuesPerInput[inputNo].StringsCount = size.StringsCount[0];
                this.ValuesPerInput[inputNo].ModulesPerString = size.ModulesPerString[0];
                this.ValuesPerInput[inputNo].GeneratorIndex = (this.ValuesPerInput[inputNo].ModulesPerString > 0) ? generatorIndex : -1;
                this.ModulesTotal += size.ModulesTotal;
                this.ModulesTotalRemain += remainModules;
            }

            public void SetStringValuesSingleInput(int min, int max, int modulesPerString, int stringsCount, int inputNo, int generatorIndex)
            {
                // Sets the layout of one input and leaves the proposal totals untouched.
                this.ValuesPerInput[inputNo].MinStringLength = min;
                this.ValuesPerInput[inputNo].MaxStringLength = max;
                this.ValuesPerInput[inputNo].StringsCount = stringsCount;
                this.ValuesPerInput[inputNo].ModulesPerString = modulesPerString;
                this.ValuesPerInput[inputNo].GeneratorIndex = (this.ValuesPerInput[inputNo].ModulesPerString > 0) ? generatorIndex : -1;
            }

            public void SetStringValuesSingleInput(int modulesPerString, int stringsCount, int inputNo, int generatorIndex)
            {
                // Min and max string lengths are set to 0.
                this.SetStringValuesSingleInput(0, 0, modulesPerString, stringsCount, inputNo, generatorIndex);
            }
        }

        /// <summary>
        /// Layout of one inverter input: which generator feeds it and how many strings of how many
        /// modules. GeneratorIndex -1, the default, means unconnected, which ToString reports as
        /// "Nicht verbunden!".
        /// </summary>
        public class ResultContainerProposalValuesPerInput : ResultBase
        {
            public ResultContainerProposalValuesPerInput()
            {
                this.GeneratorIndex = -1;
            }

            public int GeneratorIndex { get; set; }

            public int MaxStringLength { get; set; }

            public int MinStringLength { get; set; }

            public int ModulesPerString { get; set; }

            public int StringsCount { get; set; }

            public override string ToString()
            {
                if (this.GeneratorIndex >= 0)
                {
                    return ("Gen-Index: " + this.GeneratorIndex.ToString() + "; " + this.StringsCount.ToString() + " x " + this.ModulesPerString.ToString());
                }
                return "Nicht verbunden!";
            }
        }

        /// <summary>
        /// Totals for a whole subinstallation as filled by CalculateTotalValues.
        /// </summary>
        public class ResultContainerTotalPower : ResultBase
        {
            public double Area { get; set; }

            public int ModulesTotal { get; set; }

            public double PSystemAC { get; set; }

            public double PSystemDC { get; set; }

            public double PTotalDC { get; set; }
        }
    }
}
