namespace RENMENO.EvbeZa.Domain.Calculation
{
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.CalculationLib;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static SubinstallationCalculations;
    using static SubgeneratorCalculations;

    /// <summary>
    /// Helperfunktion die erlauben aus der Liste der vorhandenen Module, Wechselrichter und Module eine liste von
    /// Vorschlägen zu erstellen / zu holen.
    /// </summary>
    internal class ProposalFinderHelp
    {
        /// <summary>
        /// Erstellt anhand der gegeben Parameter eine Liste der möglichen Vorschlähe.
        /// </summary>
        /// <param name="inverter">Ein Wechselrichter für alle Vorschläge gleich.</param>        
        /// <param name="powerFactor">Leistungsfaktor, wurde für die Effektive Modulleistung verwendet.</param>
        /// <param name="module">Liste der Module nach denen gesucht werden soll.</param>
        /// <param name="modulesCount">Die Anzahl der Module.</param>
        /// <param name="uModMPPdes">Die Spannung im MPP Punkt bei Nenneinstrahlung und Tmod = 52 Grad.</param>
        /// <param name="uModMPPmin">Die Spannung im MPP Punkt bei Nenneinstrahlung und Tmod = +70 Grad.</param>
        /// <param name="uMod0Tmin">Die Spannung im MPP Punkt bei 0,1 Pos und Tmod(min).</param>
        /// <param name="nomPowerFrom">Minimaler Wert in Prozent für die Nennleistung</param>
        /// <param name="nomPowerTo">Maximaler Wert in Prozent für die Nennleistung</param>
        /// <returns>Gibt eine Liste der gefundenen Proposals zurück.</returns>
        public static List<ResultContainerProposalValues> GetAllProposals(InverterType inverter, double powerFactor, ModuleType[] module, int[] modulesCount, double[] uModMPPdes, double[] uModMPPmin, double[] uMod0Tmin, double nomPowerFrom, double nomPowerTo)
        {
            List<ResultContainerProposalValues> results = new List<ResultContainerProposalValues>();
            int[] maxModules = new int[module.Length];
            int[] minModules = new int[module.Length];
            List<Tuple<int, int>>[,] PVGensPerInput = new List<Tuple<int, int>>[modulesCount.Length, inverter.InputCount];

            // One voltage ceiling is shared by every module type and input. It is the lower of the
            // weakest module's maximum voltage and the inverter's DC maximum, so adding a module
            // type can only lower it.
            double uSysMax = Math.Min(module.Min(x => x.UModMax), inverter.UInvDCmax);

            for (int i = 0; i < modulesCount.Length; i++)
            {
                // A larger percentage gives a smaller count. For example, with 10000 W effective
                // DC power, nomPowerTo 120 and 250 W modules: 10000 / (1.2 * 250) = 33.3, which
                // rounds up to 34.
                maxModules[i] = (int)Math.Ceiling(inverter.GetEffectivePowerDC(powerFactor) / ((nomPowerTo / 100) * module[i].PModMPP));
                // With the same 10000 W and 250 W modules and nomPowerFrom 80: 10000 / (0.8 * 250)
                // = 50, which rounds down to 50.
                minModules[i] = (int)Math.Floor(inverter.GetEffectivePowerDC(powerFactor) / ((nomPowerFrom / 100) * module[i].PModMPP));

                //Berechne die möglichen Anzahl Module / Stringanzahl für jeden Eingang ...
                for (int j = 0; j < inverter.InputCount; j++)
                {
                    // minModules[i] is the upper bound nMax here, so each input only gets string
                    // layouts whose module count m * s stays at or below it.
                    PVGensPerInput[i, j] = GetCombinationsForInverter(inverter, j, module[i], uModMPPmin[i], uMod0Tmin[i], uSysMax, minModules[i]);
                }
            }

            // Slots are filled by input: slot 0 by the outer loop, slot 1 by j and slot 2 by k.
            // The arrays are reused, so a higher slot keeps the value from the last inner pass
            // until it is overwritten.
            double[] pModMPP = new double[inverter.InputCount];
            double[] uModMPPdesTemp = new double[inverter.InputCount];

            for (int i = 0; i < modulesCount.Length; i++)
            {
                pModMPP[0] = module[i].PModMPP;
                uModMPPdesTemp[0] = uModMPPdes[i];
                
                // Calculate starts here ...
                List<ResultContainerProposalValues> resultsSingleGenInp = GetAllProposalsOneGenOneInp(inverter, i, module[i], pModMPP[0], uModMPPdesTemp[0], modulesCount[i], maxModules[i], minModules[i], PVGensPerInput[i, 0]);

                // The proposal helpers return null when no combination qualifies, so both null and
                // an empty list mean nothing is added.
                if (resultsSingleGenInp != null && resultsSingleGenInp.Count > 0)
                {
                    results.AddRange(resultsSingleGenInp);
                }

                if (inverter.InputCount > 1)
                {
                    for (int j = 0; j < modulesCount.Length; j++)
                    {
                        pModMPP[1] = module[j].PModMPP;
                        uModMPPdesTemp[1] = uModMPPdes[j];

                        List<ResultContainerProposalValues> resultsTwoGenInp = null;

                        // The same module type on inputs A and B is handled by the
                        // single-generator search. Different types go through the power-ratio
                        // search.
                        if (i == j)
                        {
                            resultsTwoGenInp = GetAllProposalsOneGenTwoInp(inverter, i, j, module[i], pModMPP, uModMPPdesTemp, modulesCount[i], maxModules[i], minModules[i], PVGensPerInput[i, 0], PVGensPerInput[j, 1]);

                        }
                        else
                        {
                            resultsTwoGenInp = GetAllProposalsTwoGenTwoInp(inverter, i, j, module, pModMPP, uModMPPdesTemp, modulesCount[i], maxModules[i], minModules[i], modulesCount[j], maxModules[j], minModules[j], PVGensPerInput[i, 0], PVGensPerInput[j, 1]);
                        }


                        if (resultsTwoGenInp != null && resultsTwoGenInp.Count > 0)
                        {
                            results.AddRange(resultsTwoGenInp);
                        }


                        if (inverter.InputCount > 2)
                        {
                            for (int k = 0; k < modulesCount.Length; k++)
                            {
                                pModMPP[2] = module[k].PModMPP;
                                uModMPPdesTemp[2] = uModMPPdes[k];

                                List<ResultContainerProposalValues> resultsThreeGenInp = null;

                                // Three-input proposals are only built when all three inputs carry
                                // the same module type. Any mix leaves the result null and adds
                                // nothing.
                                if (i == j && i == k)
                                {
                                    resultsThreeGenInp = GetAllProposalsOneGenThreeInp(inverter, i, j, k, module[i], pModMPP, uModMPPdesTemp, modulesCount[i], maxModules[i], minModules[i], PVGensPerInput[i, 0], PVGensPerInput[j, 1], PVGensPerInput[k, 2]);
                                }

                                if (resultsThreeGenInp != null && resultsThreeGenInp.Count > 0)
                                {
                                    results.AddRange(resultsThreeGenInp);
                                }
                            }
                        }

                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Berechnet die mögliche Kombinationen aus Modulen und Stringanzahl für einen eingang.
        /// </summary>
        /// <param name="inverter">Der Wechselrichter zum prüfen.</param>
        /// <param name="inputIndex">Index des zu prüfen Eingang im Wechselrichter 0..n-1 .</param>
        /// <param name="module">Das Modul zu den Berechnungen.</param>
        /// <param name="uModMPPmin">Die Spannung im MPP Punkt bei Nenneinstrahlung und Tmod = +70 Grad</param>
        /// <param name="uMod0Tmin">Die Spannung im MPP Punkt bei Nenneinstrahlung und Tmod(min).</param>
        /// <param name="uSysMax">Die letzte Systemspanung (Systemspanung (max) prüfung).</param>
        /// <param name="nMax">Die soll abgedeckte Anzahl Module.</param>
        /// <returns>Eine Liste der Tuples, Item1 ist Module pro String, Item2 ist Stringanzahl pro Wechselrichtereingang.</returns>
        private static List<Tuple<int, int>> GetCombinationsForInverter(InverterType inverter, int inputIndex, ModuleType module, double uModMPPmin, double uMod0Tmin, double uSysMax, int nMax)
        {
            int modulesPerStringMax;
            int modulesPerStringMin;
            // This returns the allowed modules per string as an inclusive range, bounded by the
            // system maximum voltage and the inverter's minimum PV voltage.
            SubgeneratorCalculations.CalculateRangeModulesPerString(uSysMax, inverter.UInvPVmin, uModMPPmin, uMod0Tmin, out modulesPerStringMin, out modulesPerStringMax);

            int minStringsCount = 1;
            int maxStringsCount = (int)SubgeneratorCalculations.CalculateStringsCount(inverter, inputIndex, module);

            // This is only an initial capacity: the number of (modules, strings) pairs before the
            // nMax filter.
            int total = ((modulesPerStringMax - modulesPerStringMin + 1) * (maxStringsCount - minStringsCount + 1));

            List<Tuple<int, int>> resultCombinations = new List<Tuple<int, int>>(total);

            // Strings are the outer loop and modules the inner one. The list is therefore ordered
            // by string count, then by modules per string, and the finders walk it from the end.
            for (int s = minStringsCount; s <= maxStringsCount; s++)
            {
                for (int m = modulesPerStringMin; m <= modulesPerStringMax; m++)
                {
                    // Layouts needing more modules than nMax are dropped, so the list can be empty
                    // even when both ranges are valid.
                    if (nMax >= (m * s))
                    {
                        resultCombinations.Add(new Tuple<int, int>(m, s));
                    }
                }
            }

            return resultCombinations;
        }

        /// <summary>
        /// Die Methode berechnet alle gültigen Proposals für einen Inverter mit gleiches Modul zu einem Eingang (Eigang 0).
        /// </summary>
        /// <param name="inverter">Der Wechselrichter.</param>
        /// <param name="genIndex">Index des Generatores.</param>
        /// <param name="module">Das verwendete Module.</param>
        /// <param name="pMPP">Die Maximale Leistung eines Moduls bei dem Modulstring.</param>
        /// <param name="uMPPdes">Die Maximale Spannung eines Moduls bei dem Modulstring.</param>
        /// <param name="modulesCount">Anzahl an Modulen die Verschaltet werden können.</param>
        /// <param name="modulesMin">Minimale Anzahl an Modulen (2 * SST).</param>
        /// <param name="modulesMax">Maximal Anzahl an Modulen.</param>
        /// <param name="combinations">Die vielleicht möglichen Verschatlungsmöglichkeiten für letzte.</param>
        /// <returns>Eine gefilterte Liste der möglichen Bestückungslösungen.</returns>
        private static List<ResultContainerProposalValues> GetAllProposalsOneGenOneInp(InverterType inverter, int genIndex, ModuleType module, double pMPP, double uMPPdes, int modulesCount, int modulesMin, int modulesMax, List<Tuple<int, int>> combinations)
        {
            List<ResultContainerProposalValues> result = null;
            // The Tripower string rule only applies when the inverter has more than one input.
            bool twoInputTripower = inverter.IsSunnyTripower && inverter.InputCount > 1;
            List<Tuple<int, int>> foundedCombinations = FoundInCombinations(twoInputTripower, modulesCount, modulesMin, modulesMax, combinations);

            if (foundedCombinations != null)
            {
                result = new List<ResultContainerProposalValues>(foundedCombinations.Count);

                foreach (Tuple<int, int> proposal in foundedCombinations)
                {
                    ResultContainerProposalValues prop = new ResultContainerProposalValues(inverter.InputCount);

                    //Setze die Daten der String werte in den Prop ...
                    prop.SetStringValuesSingleInput(combinations[proposal.Item1].Item1, combinations[proposal.Item1].Item2, (int)eInputIndex.A, genIndex);

                    // This count came from integer division in the finder, so it is the whole
                    // number of inverters that fit.
                    int invertersCount = proposal.Item2;
                    int modulesPerInverter = combinations[proposal.Item1].Item1 * combinations[proposal.Item1].Item2;

                    prop.InverterCount = invertersCount;
                    prop.ModulesTotal = (invertersCount * modulesPerInverter);
                    // This is never negative, because the finder only accepts layouts with
                    // modulesPerInverter <= modulesCount. For example, 40 modules with 18 per
                    // inverter gives 2 inverters and 4 remaining.
                    prop.ModulesTotalRemain = (modulesCount - (invertersCount * modulesPerInverter));
                    prop.EfficiencyAdjusted = ProposalFinderHelp.CalculationCorrectionOfEfficiency(prop, pMPP, uMPPdes, inverter.EtaInvEuropean, inverter.UInvDCnom);
                 
                    //FÜge ins result ein, aber gucke ob schon Modulreste gleich ist. Der mit dem besseren CorrectionFaktor bleibt erhalten ...
                    int indexRemain = result.FindIndex(x => x.ModulesTotalRemain == prop.ModulesTotalRemain);

                    if (indexRemain >= 0)
                    {
                        //Es gibt schon ein Proposal mit der gleichen Modulanzahl, jetzt ist zu prüfen, welcher mehr Leistung bietet ...
                        if (prop.EfficiencyAdjusted > result[indexRemain].EfficiencyAdjusted)
                        {
                            result[indexRemain] = prop;
                        }
                    }
                    else
                    {
                        result.Add(prop);
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Die Methode berechnet alle gültigen Proposals (Mach etwas aus dem vollen ....) für einen Inverter
        /// bei dem die Eingänge mit dem gleichen Modul bestückt wird (Eingang A und Eingang B).
        /// </summary>
        /// <param name="inverter">Der Wechselrichter.</param>
        /// <param name="genIndex1">Index des Generatores für den Eingang A.</param>
        /// <param name="genIndex2">Index des Generatores für den Eingang B.</param>
        /// <param name="module">Das verwendete Module.</param>
        /// <param name="modulesCount">Anzahl an Modulen die Verschaltet werden können.</param>
        /// <param name="modulesMin">Minimale Anzahl an Modulen (2 * SST).</param>
        /// <param name="modulesMax">Maximal Anzahl an Modulen.</param>
        /// <param name="combinations1">Die vielleicht möglichen Verschatlungsmöglichkeiten für Eingang A.</param>
        /// <param name="combinations2">Die vielleicht möglichen Verschatlungsmöglichkeiten für Eingang B.</param>
        /// <returns>Eine gefilterte Liste der möglichen Bestückungslösungen.</returns>
        private static List<ResultContainerProposalValues> GetAllProposalsOneGenTwoInp(InverterType inverter, int genIndex1, int genIndex2, ModuleType module, double[] pMPP, double[] uMPPdes, int modulesCount, int modulesMin, int modulesMax, List<Tuple<int, int>> combinations1, List<Tuple<int, int>> combinations2)
        {
            List<ResultContainerProposalValues> result = null;
            List<Tuple<int, int, int>> foundedCombinations = FoundInCombinations(modulesCount, modulesMin, modulesMax, combinations1, combinations2);

            if (foundedCombinations != null)
            {
                result = new List<ResultContainerProposalValues>();

                foreach (Tuple<int, int, int> proposal in foundedCombinations)
                {
                    ResultContainerProposalValues prop = new ResultContainerProposalValues(inverter.InputCount);

                    //Setze die Daten der String werte in den Prop ...
                    prop.SetStringValuesSingleInput(combinations1[proposal.Item1].Item1, combinations1[proposal.Item1].Item2, (int)eInputIndex.A, genIndex1);
                    prop.SetStringValuesSingleInput(combinations2[proposal.Item2].Item1, combinations2[proposal.Item2].Item2, (int)eInputIndex.B, genIndex2);

                    // The inverter count is proposal.Item3. The assignment a few lines below
                    // writes the same value again.
                    int invertersCount = prop.InverterCount = proposal.Item3;
                    // Modules per inverter is the sum over both inputs of modules per string times
                    // strings.
                    int modulesPerInverter = combinations1[proposal.Item1].Item1 * combinations1[proposal.Item1].Item2 + combinations2[proposal.Item2].Item1 * combinations2[proposal.Item2].Item2;

                    prop.InverterCount = invertersCount;
                    prop.ModulesTotal = (invertersCount * modulesPerInverter);
                    prop.ModulesTotalRemain = (modulesCount - (invertersCount * modulesPerInverter));
                    prop.EfficiencyAdjusted = ProposalFinderHelp.CalculationCorrectionOfEfficiency(prop, pMPP, uMPPdes, inverter.EtaInvEuropean, inverter.UInvDCnom);
                 
                    //FÜge ins result ein, aber gucke ob schon Modulreste gleich ist. Der mit dem besseren CorrectionFaktor bleibt erhalten ...
                    int indexRemain = result.FindIndex(x => x.ModulesTotalRemain == prop.ModulesTotalRemain);
                    if (indexRemain >= 0)
                    {
                        //Es gibt schon ein Proposal mit der gleichen Modulanzahl, jetzt ist zu prüfen, welcher mehr Leistung bietet ...
                        if (prop.EfficiencyAdjusted > result[indexRemain].EfficiencyAdjusted)
                        {
                            result[indexRemain] = prop;
                        }
                    }
                    else
                    {
                        result.Add(prop);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Die Methode berechnet alle gültigen Proposals (Mach etwas aus dem vollen ....) für einen Inverter
        /// bei dem die Eingänge mit unterschiedliche Modul bestückt wird (Eingang A und Eingang B).
        /// </summary>
        /// <param name="inverter">Der Wechselrichter.</param>
        /// <param name="genIndex1">Index des Generatores für den Eingang A.</param>
        /// <param name="genIndex2">Index des Generatores für den Eingang B.</param>
        /// <param name="modulesCount1">Anzahl an Modulen die Verschaltet werden können, Index ist genIndex1.</param>
        /// <param name="modulesMin1">Minimale Anzahl an Modulen (2 * SST), Index ist genIndex1.</param>
        /// <param name="modulesMax1">Maximal Anzahl an Modulen, Index ist genIndex1.</param>
        /// <param name="combinations1">Die vielleicht möglichen Verschatlungsmöglichkeiten für Eingang A, Index ist genIndex1.</param>
        /// <param name="modulesCount2">Anzahl an Modulen die Verschaltet werden können, Index ist genIndex2.</param>
        /// <param name="modulesMin2">Minimale Anzahl an Modulen (2 * SST), Index ist genIndex2.</param>
        /// <param name="modulesMax2">Maximal Anzahl an Modulen, Index ist genIndex2.</param>
        /// <param name="combinations2">Die vielleicht möglichen Verschatlungsmöglichkeiten für Eingang B, Index ist genIndex2.</param>
        /// <returns>Eine gefilterte Liste der möglichen Bestückungslösungen.</returns>
        private static List<ResultContainerProposalValues> GetAllProposalsTwoGenTwoInp(InverterType inverter, int genIndex1, int genIndex2, ModuleType[] module, double[] pMPP, double[] uMPPdes, int modulesCount1, int modulesMin1, int modulesMax1,
                                                                                        int modulesCount2, int modulesMin2, int modulesMax2, List<Tuple<int, int>> combinations1, List<Tuple<int, int>> combinations2)
        {
            List<ResultContainerProposalValues> result = null;
            // This is the module power ratio of input A to input B. For example, 300 W on A and
            // 250 W on B gives 1.2. It converts A's module count into an equivalent share of B's
            // range.
            double powerRatioAB = module[genIndex1].PModMPP / module[genIndex2].PModMPP;
            List<Tuple<int, int, int>> foundedCombinations = FoundInCombinations(modulesCount1, modulesMin1, modulesMax1, combinations1, modulesCount2, modulesMin2, modulesMax2, combinations2, powerRatioAB);

            if (foundedCombinations != null)
            {
                result = new List<ResultContainerProposalValues>();
                // The remainder is measured against both module pools together, not per module
                // type.
                int modulesCountAll = modulesCount1 + modulesCount2;

                foreach (Tuple<int, int, int> proposal in foundedCombinations)
                {
                    ResultContainerProposalValues prop = new ResultContainerProposalValues(inverter.InputCount);

                    //Setze die Daten der String werte in den Prop ...
                    prop.SetStringValuesSingleInput(combinations1[proposal.Item1].Item1, combinations1[proposal.Item1].Item2, (int)eInputIndex.A, genIndex1);
                    prop.SetStringValuesSingleInput(combinations2[proposal.Item2].Item1, combinations2[proposal.Item2].Item2, (int)eInputIndex.B, genIndex2);

                    int invertersCount = prop.InverterCount = proposal.Item3;
                    // Both inputs feed one inverter, so each inverter holds A's strings plus B's
                    // strings.
                    int modulesPerInverter = combinations1[proposal.Item1].Item1 * combinations1[proposal.Item1].Item2 + combinations2[proposal.Item2].Item1 * combinations2[proposal.Item2].Item2;

                    prop.InverterCount = invertersCount;
                    prop.ModulesTotal = (invertersCount * modulesPerInverter);
                    prop.ModulesTotalRemain = (modulesCountAll - (invertersCount * modulesPerInverter));
                    prop.EfficiencyAdjusted = ProposalFinderHelp.CalculationCorrectionOfEfficiency(prop, pMPP, uMPPdes, inverter.EtaInvEuropean, inverter.UInvDCnom);
                    
                    //FÜge ins result ein, aber gucke ob schon Modulreste gleich ist. Der mit dem besseren CorrectionFaktor bleibt erhalten ...
                    int indexRemain = result.FindIndex(x => x.ModulesTotalRemain == prop.ModulesTotalRemain);
                    if (indexRemain >= 0)
                    {
                        //Es gibt schon ein Proposal mit der gleichen Modulanzahl, jetzt ist zu prüfen, welcher mehr Leistung bietet ...
                        if (prop.EfficiencyAdjusted > result[indexRemain].EfficiencyAdjusted)
                        {
                            result[indexRemain] = prop;
                        }
                    }
                    else
                    {
                        result.Add(prop);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Die Methode berechnet alle gültigen Proposals (Mach etwas aus dem vollen ....) für einen Inverter
        /// bei dem alle Eingänge, mit dem gleichen Modul bestückt wird (Eingang A und Eingang B und Eingang C).
        /// </summary>
        /// <param name="inverter">Der Wechselrichter.</param>
        /// <param name="genIndex1">Index des Generatores für den Eingang A.</param>
        /// <param name="genIndex2">Index des Generatores für den Eingang B.</param>
        /// <param name="genIndex3">Index des Generatores für den Eingang C.</param>
        /// <param name="module">Das verwendete Module.</param>
        /// <param name="modulesCount">Anzahl an Modulen die Verschaltet werden können.</param>
        /// <param name="modulesMin">Minimale Anzahl an Modulen (2 * SST).</param>
        /// <param name="modulesMax">Maximal Anzahl an Modulen.</param>
        /// <param name="combinations1">Die vielleicht möglichen Verschatlungsmöglichkeiten für Eingang A.</param>
        /// <param name="combinations2">Die vielleicht möglichen Verschatlungsmöglichkeiten für Eingang B.</param>
        /// <param name="combinations3">Die vielleicht möglichen Verschatlungsmöglichkeiten für Eingang C.</param>
        /// <returns>Eine gefilterte Liste der möglichen Bestückungslösungen.</returns>
        private static List<ResultContainerProposalValues> GetAllProposalsOneGenThreeInp(InverterType inverter, int genIndex1, int genIndex2, int genIndex3, ModuleType module, double[] pMPP, double[] uMPPdes, int modulesCount, int modulesMin, int modulesMax, List<Tuple<int, int>> combinations1, List<Tuple<int, int>> combinations2, List<Tuple<int, int>> combinations3)
        {
            List<ResultContainerProposalValues> result = null;
            List<Tuple<int, int, int, int>> foundedCombinations = FoundInCombinations(modulesCount, modulesMin, modulesMax, combinations1, combinations2, combinations3);

            if (foundedCombinations != null)
            {
                result = new List<ResultContainerProposalValues>();
                foreach (Tuple<int, int, int, int> proposal in foundedCombinations)
                {
                    ResultContainerProposalValues prop = new ResultContainerProposalValues(inverter.InputCount);

                    //Setze die Daten der String werte in den Prop ...
                    prop.SetStringValuesSingleInput(combinations1[proposal.Item1].Item1, combinations1[proposal.Item1].Item2, (int)eInputIndex.A, genIndex1);
                    prop.SetStringValuesSingleInput(combinations2[proposal.Item2].Item1, combinations2[proposal.Item2].Item2, (int)eInputIndex.B, genIndex2);
                    prop.SetStringValuesSingleInput(combinations3[proposal.Item3].Item1, combinations3[proposal.Item3].Item2, (int)eInputIndex.C, genIndex3);

                    // The fourth tuple item is the inverter count. The first three are combination
                    // indices for inputs A, B and C.
                    int invertersCount = prop.InverterCount = proposal.Item4;
                    int modulesPerInverter = combinations1[proposal.Item1].Item1 * combinations1[proposal.Item1].Item2 + combinations2[proposal.Item2].Item1 * combinations2[proposal.Item2].Item2 + combinations3[proposal.Item3].Item1 * combinations3[proposal.Item3].Item2;

                    prop.InverterCount = invertersCount;
                    prop.ModulesTotal = (invertersCount * modulesPerInverter);
                    prop.ModulesTotalRemain = (modulesCount - (invertersCount * modulesPerInverter));
                    prop.EfficiencyAdjusted = ProposalFinderHelp.CalculationCorrectionOfEfficiency(prop, pMPP, uMPPdes, inverter.EtaInvEuropean, inverter.UInvDCnom);
                   
                    //FÜge ins result ein, aber gucke ob schon Modulreste gleich ist. Der mit dem besseren CorrectionFaktor bleibt erhalten ...
                    int indexRemain = result.FindIndex(x => x.ModulesTotalRemain == prop.ModulesTotalRemain);
                    if (indexRemain >= 0)
                    {
                        //Es gibt schon ein Proposal mit der gleichen Modulanzahl, jetzt ist zu prüfen, welcher mehr Leistung bietet ...
                        if (prop.EfficiencyAdjusted > result[indexRemain].EfficiencyAdjusted)
                        {
                            result[indexRemain] = prop;
                        }
                    }
                    else
                    {
                        result.Add(prop);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Prüft ob eine GOOD Kombination aus Stringanzahl und Module je String existieren.
        /// Eine gescheite Kombination ist später das Kriterium für einen Proposal.
        /// </summary>
        /// <param name="isTripower">Gibt an, ob es sich bei dem Array von kombinationen um Tripower handelt.</param>
        /// <param name="totalModules">Modulanzahl von UArrayMin und UArrayMax.</param>
        /// <param name="modulesTotalMin">Minimale Modulanzahlverschaltung (Minimale Stringanzahl * Minimale Modulanzahl pro String)</param>
        /// <param name="modulesTotalMax">Maximale Modulanzahlverschaltung (Maximale Stringanzahl * Maximale Modulanzahl pro String)</param>
        /// <param name="combinations">Die kompetten Kombinationen bei keiner anderen Angaben/Einschränkungen.</param>
        /// <returns>Gibt eine Liste von Tuples zurück, Item1 sind die Kombinationeintrag,
        /// Item2 sind die anzahl der Wechselricher (StringGenCount / TotalModules)</returns>
        private static List<Tuple<int, int>> FoundInCombinations(bool isTripower, int totalModules, int modulesTotalMin, int modulesTotalMax, List<Tuple<int, int>> combinations)
        {
            // Null means no proposal: either there are no combinations or fewer modules than the
            // minimum. Callers test for null before iterating.
            List<Tuple<int, int>> foundInCombinations = null;

            if (combinations.Count > 0 && totalModules >= modulesTotalMin)
            {
                foundInCombinations = new List<Tuple<int, int>>();

                // The walk goes backwards, so layouts with more strings are added first and win
                // ties in the later de-duplication.
                for (int i = combinations.Count - 1; i >= 0; i--)
                {
                    int modulesPerInverter = (combinations[i].Item1 * combinations[i].Item2);

                    // CheckProposalForTripower gets 0 strings for input B here. For a Tripower
                    // inverter this rejects every layout with more than 2 strings on a single
                    // input.
                    if (modulesPerInverter <= totalModules && modulesPerInverter >= modulesTotalMin && modulesPerInverter <= modulesTotalMax &&
                        CheckProposalForTripower(isTripower, combinations[i].Item2, 0))//Wenn Tripower, dann, wenn mehr als 2 Eingang auch noch Eingang C besetzt ist.
                    {
                        // Integer division drops the partial inverter. For example, 40 / 18 = 2,
                        // and the 4 leftover modules show up as the remainder.
                        int invertersCount = totalModules / modulesPerInverter;//Rechne aus wieviele WR brauche ich ...

                        Tuple<int, int> proposal = new Tuple<int, int>(i, invertersCount);
                        foundInCombinations.Add(proposal);
                    }
                }
            }
            return foundInCombinations;
        }

        /// <summary>
        /// Prüft ob eine GOOD Kombination aus Stringanzahl und Module je String existieren.
        /// Eine gescheite Kombination ist später das Kriterium für einen Proposal.
        /// </summary>
        /// <param name="totalModules">Modulanzahl von UArrayMin und UArrayMax.</param>
        /// <param name="modulesTotalMin">Minimale Modulanzahlverschaltung (Minimale Stringanzahl * Minimale Modulanzahl pro String)</param>
        /// <param name="modulesTotalMax">Maximale Modulanzahlverschaltung (Maximale Stringanzahl * Maximale Modulanzahl pro String)</param>
        /// <param name="combinations1">Die kompetten Kombinationen bei keiner anderen Angaben/Einschränkungen für Generator 1.</param>
        /// <param name="combinations2">Die kompetten Kombinationen bei keiner anderen Angaben/Einschränkungen für Generator 2.</param>
        /// <returns>Gibt eine Liste von Tuples zurück, Item1 sind die Kombinationeintrag Generator 1,
        /// Item2 sind die Kombinationeintrag Generator 2, 
        /// Item3 sind die anzahl der Wechselricher (StringGenCount / TotalModules)</returns>
        private static List<Tuple<int, int, int>> FoundInCombinations(int totalModules, int modulesTotalMin, int modulesTotalMax, List<Tuple<int, int>> combinations1, List<Tuple<int, int>> combinations2)
        {
            List<Tuple<int, int, int>> foundInCombinations = null;

            if (combinations1.Count > 0 && combinations2.Count > 0 && totalModules >= modulesTotalMin)
            {
                foundInCombinations = new List<Tuple<int, int, int>>();

                // Every A entry is paired with every B entry. The per-inverter limits apply to the
                // sum of both inputs, not to each input on its own.
                for (int i = combinations1.Count - 1; i >= 0; i--)
                {
                    for (int j = 0; j < combinations2.Count; j++)
                    {
                        int modulesPerInverter = (combinations1[i].Item1 * combinations1[i].Item2) + (combinations2[j].Item1 * combinations2[j].Item2);

                        if (modulesPerInverter <= totalModules && modulesPerInverter >= modulesTotalMin && modulesPerInverter <= modulesTotalMax)
                        {
                            // Both inputs draw from one module pool, so a single division gives
                            // the inverter count.
                            int invertersCount = totalModules / modulesPerInverter;

                            Tuple<int, int, int> proposal = new Tuple<int, int, int>(i, j, invertersCount);
                            foundInCombinations.Add(proposal);
                        }
                    }
                }
            }
            return foundInCombinations;
        }

        /// <summary>
        /// Prüft ob eine GOOD Kombination aus Stringanzahl und Module je String existieren.
        /// Eine gescheite Kombination ist später das Kriterium für einen Proposal.
        /// </summary>
        /// <param name="totalModules">Modulanzahl von UArrayMin und UArrayMax.</param>
        /// <param name="modulesTotalMin">Minimale Modulanzahlverschaltung (Minimale Stringanzahl * Minimale Modulanzahl pro String)</param>
        /// <param name="modulesTotalMax">Maximale Modulanzahlverschaltung (Maximale Stringanzahl * Maximale Modulanzahl pro String)</param>
        /// <param name="combinations1">Die kompetten Kombinationen bei keiner anderen Angaben/Einschränkungen für Generator 1.</param>
        /// <param name="combinations2">Die kompetten Kombinationen bei keiner anderen Angaben/Einschränkungen für Generator 2.</param>
        /// <param name="combinations3">Die kompetten Kombinationen bei keiner anderen Angaben/Einschränkungen für Generator 3.</param>
        /// <returns>Gibt eine Liste von Tuples zurück, Item1 sind die Kombinationeintrag Generator 1,
        /// Item2 sind die Kombinationeintrag Generator 2, 
        /// Item3 sind die Kombinationeintrag Generator 3,
        /// Item4 sind die anzahl der Wechselricher (StringGenCount / TotalModules)</returns>
        private static List<Tuple<int, int, int, int>> FoundInCombinations(int totalModules, int modulesTotalMin, int modulesTotalMax, List<Tuple<int, int>> combinations1, List<Tuple<int, int>> combinations2, List<Tuple<int, int>> combinations3)
        {
            List<Tuple<int, int, int, int>> foundInCombinations = null;

            if (combinations1.Count > 0 && combinations2.Count > 0 && combinations3.Count > 0 &&
                totalModules >= modulesTotalMin)
            {
                foundInCombinations = new List<Tuple<int, int, int, int>>();

                for (int i = combinations1.Count - 1; i >= 0; i--)
                {
                    for (int j = 0; j < combinations2.Count; j++)
                    {
                        for (int k = 0; k < combinations3.Count; k++)
                        {
                            int modulesPerInverter = (combinations1[i].Item1 * combinations1[i].Item2) + (combinations2[j].Item1 * combinations2[j].Item2) +
                                                (combinations3[k].Item1 * combinations3[k].Item2);

                            // The three inputs' module counts are summed and must fit both the
                            // pool and the per-inverter limits.
                            if (modulesPerInverter <= totalModules && modulesPerInverter >= modulesTotalMin && modulesPerInverter <= modulesTotalMax)
                            {
                                int invertersCount = totalModules / modulesPerInverter;

                                Tuple<int, int, int, int> proposal = new Tuple<int, int, int, int>(i, j, k, invertersCount);
                                foundInCombinations.Add(proposal);
                            }
                        }
                    }
                }
            }
            return foundInCombinations;
        }

        /// <summary>
        /// Prüft ob eine GOOD Kombination aus Stringanzahl und Module je String existieren.
        /// Eine gescheite Kombination ist später das Kriterium für einen Proposal.
        /// </summary>
        /// <param name="totalModules1">Modulanzahl von UArrayMin und UArrayMax für Eingang A.</param>
        /// <param name="modulesTotalMin1">Minimale Modulanzahlverschaltung (Minimale Stringanzahl * Minimale Modulanzahl pro String) für Eingang A.</param>
        /// <param name="modulesTotalMax1">Maximale Modulanzahlverschaltung (Maximale Stringanzahl * Maximale Modulanzahl pro String) für Eingang A.</param>
        /// <param name="combinations1">Die kompetten Kombinationen bei keiner anderen Angaben/Einschränkungen für Generator 1 (Eingang A).</param>
        /// <param name="totalModules2">Modulanzahl von UArrayMin und UArrayMax für Eingang B.</param>
        /// <param name="modulesTotalMinB0">Minimale Modulanzahlverschaltung (Minimale Stringanzahl * Minimale Modulanzahl pro String) für Eingang B.</param>
        /// <param name="modulesTotalMaxB0">Maximale Modulanzahlverschaltung (Maximale Stringanzahl * Maximale Modulanzahl pro String) für Eingang B.</param>
        /// <param name="combinations2">Die kompetten Kombinationen bei keiner anderen Angaben/Einschränkungen für Generator 2.</param>
        /// <param name="powerRatioAB">Verhältnis der Modulleistung von Eingang A zu Eingang B.</param>
        /// <returns>Gibt eine Liste von Tuples zurück, Item1 sind die Kombinationeintrag Generator 1,
        /// Item2 sind die Kombinationeintrag Generator 2, 
        /// Item3 sind die anzahl der Wechselricher (StringGenCount / TotalModules)</returns>
        private static List<Tuple<int, int, int>> FoundInCombinations(int totalModules1, int modulesTotalMin1, int modulesTotalMax1, List<Tuple<int, int>> combinations1, int totalModules2, int modulesTotalMinB0, int modulesTotalMaxB0, List<Tuple<int, int>> combinations2, double powerRatioAB)
        {
            List<Tuple<int, int, int>> foundInCombinations = null;

            // Unlike the other finders, there is no check against a minimum total here. Input A is
            // only limited by its pool and its maximum.
            if (combinations1.Count > 0 && combinations2.Count > 0)
            {
                foundInCombinations = new List<Tuple<int, int, int>>();
                for (int i = combinations1.Count - 1; i >= 0; i--)
                {
                    int totalModulesA = combinations1[i].Item1 * combinations1[i].Item2;

                    //Gibt es genug modulen im UArray für das aktuelle Proposal? ...
                    if (totalModules1 >= totalModulesA && totalModulesA <= modulesTotalMax1)
                    {
                        //Berechne die Bereich für Eingang B aus den Werten von Eingang A ...
                        int totalModulesB_min = (int)Math.Ceiling(modulesTotalMinB0 - (totalModulesA * powerRatioAB));
                        int totalModulesB_max = (int)Math.Floor(modulesTotalMaxB0 - (totalModulesA * powerRatioAB));


                        //Suche nun die passende Kombination für Eingang B um im Verhältnis von Modulen am Eingang A:B (passend zu Leistung) aufgehen ...
                        for (int j = 0; j < combinations2.Count; j++)
                        {
                            int totalModulesB = combinations2[j].Item1 * combinations2[j].Item2;

                            //Gibt es genug modulen im UArray für das aktuelle Proposal? ...
                            if (totalModules2 >= totalModulesB && totalModulesB >= totalModulesB_min && totalModulesB <= totalModulesB_max)
                            {
                                // The scarcer pool limits the inverter count. For example, 30 / 10
                                // = 3 and 20 / 8 = 2 give 2 inverters.
                                int invertersCount = Math.Min(totalModules1 / totalModulesA, totalModules2 / totalModulesB);

                                Tuple<int, int, int> proposal = new Tuple<int, int, int>(i, j, invertersCount);
                                foundInCombinations.Add(proposal);
                            }
                        }
                    }
                }
            }
            return foundInCombinations;
        }

        /// <summary>
        /// Berechnet die Korrektur des Wirkungsgrads aus der Sollspannung im MPP des Eingangs A
        /// bei voller Leistung an diesem Eingang.
        /// </summary>
        /// <param name="prop">Der Proposal mit allen daten aus dem geplanten Generator.</param>
        /// <param name="pModMPP">Die Leistung des Moduls im MPP Punkt (Anwendung im Proposal berechnet aus GenType usw.).</param>
        /// <param name="uModMPPdes">Die Sollspannung im Modul.</param>
        /// <param name="etaInvEuropean">Der Wirkungsgrad Europäisch für CC Formel anwenden.</param>
        /// <param name="uInvDCnom">Nennspannung des Wechselrichters.</param>
        /// <returns> Die Korrektur von Efficiency.</returns>
        public static double CalculationCorrectionOfEfficiency(ResultContainerProposalValues prop, double pModMPP, double uModMPPdes, double etaInvEuropean, double uInvDCnom)
        {
            // Only input A is considered, at a 100 % power share. The string voltage is modules
            // per string times the design voltage.
            double eta = EvbeZa.CalculationLib.CC_Formula.CalcCorrectionOfEfficiency(etaInvEuropean, prop.ValuesPerInput[(int)eInputIndex.A].ModulesPerString * uModMPPdes, uInvDCnom, 100);

            return eta; 
        }

        /// <summary>
        /// Berechnet die Korrektur des Wirkungsgrads aus der Leistung der einzelnen Eingänge,
        /// deren Leistung im MPP und die Sollspannung im MPP der Eingänge.
        /// </summary>
        /// <param name="prop">Der Proposal mit allen daten aus dem geplanten Generator.</param>
        /// <param name="pModMPP">Die Leistung des Moduls im MPP Punkt je Eingang (Anwendung im Proposal berechnet aus GenType usw.).</param>
        /// <param name="uModMPPdes">Die Sollspannung im Modul je Eingang.</param>
        /// <param name="etaInvEuropean">Der Wirkungsgrad Europäisch für CC Formel anwenden.</param>
        /// <param name="uInvDCnom">Nennspannung des Wechselrichters.</param>
        /// <returns> Die Korrektur von Efficiency.</returns>
        public static double CalculationCorrectionOfEfficiency(ResultContainerProposalValues prop, double[] pModMPP, double[] uModMPPdes, double etaInvEuropean, double uInvDCnom)
        {
            double[] powerPerInput = new double[prop.ValuesPerInput.Length];
            double powerGenTotal = 0;

            //Berechne die Leistung für die einzelnen Eingänge ...
            for (int i = 0; i < powerPerInput.Length; i++)
            {
                // Input power is strings times modules per string times module MPP power, using
                // the module type assigned to that slot.
                powerPerInput[i] = prop.ValuesPerInput[i].StringsCount * prop.ValuesPerInput[i].ModulesPerString * pModMPP[i];
                powerGenTotal += powerPerInput[i];

            }

            //Berechne nun die Korrektur für die Effizienz
            double eta = 0;

            for (int i = 0; i < powerPerInput.Length; i++)
            {
                // Each input contributes its correction weighted by its percentage of total power.
                // For example, 6000 W and 4000 W give shares of 60 and 40, and the weighted
                // corrections are summed.
                eta += EvbeZa.CalculationLib.CC_Formula.CalcCorrectionOfEfficiency(etaInvEuropean, prop.ValuesPerInput[i].ModulesPerString *  uModMPPdes[i], uInvDCnom, (100 * (powerPerInput[i] / powerGenTotal)));
            }

            return eta;            
        }
       
        ///<summary>
        ///Prüft ob das Tripower verwendet wird und dabei wird bei mehr als 2 Eingänge ein dritter Eingang nicht bestückt!             
        ///</summary>
        ///<param name="isTripower">ist die Variable gesetzt wird Triüower geprüft</param>
        ///<param name="stringsCount_A">Stringanzahl vom ersten Eingang des Wechselrichter. Dieser wird nicht berücksichtigt bei Tripower. Den benötigt man aber für die 2 Eingang</param> 
        ///<param name="stringsCount_B">Stringanzahl vom zweiten Eingang des Wechselrichter. Dieser wird berücksichtigt bei Tripower. Bekannt daran das Eingang C nicht gebraucht wird.</param> 
        ///<returns>Gibt false wenn bei einem Tripower mehr als 2 AC-Eingänge ein dritter AC-Eingang nicht bestückt wird, sonst true.</returns>
        public static bool CheckProposalForTripower(bool isTripower, int stringsCount_A, int stringsCount_B)
        {
            //Tripower (2 und mehr Eingänge) dann A und C Eingang bestückt ...
            if (isTripower && stringsCount_A > 2 && stringsCount_B == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Bekommt den GenIndex und übergibt dessen Stringwert ...
        /// </summary>
        /// <param name="genIndex">Der genindex vom generator ...</param>
        /// <returns>Stringwert ...</returns>
        private static string GetDebugStringForGenerator(int genIndex)
        {
            switch (genIndex)
            {
                case 0:
                    return " G1 ";
                case 1:
                    return " G2 ";
                case 2:
                    return " G3 ";
                default:
                    return "XXXX";
            }
        }

        /// <summary>
        /// Bekommt den Input Index und gibt allgemein zB A aus PV1 A.
        /// </summary>
        /// <param name="inputIndex">Inputindex Nr 0..n-1 von Wechselrichter.</param>
        /// <returns>Gibt A zB bei Input Index 0</returns>
        private static string GetDebugStringForWR(int inputIndex)
        {
            switch (inputIndex)
            {
                case 0:
                    return "A";
                case 1:
                    return "B";
                default:
                    return "C";
            }
        }
    }
}
