/*
 * Finds, for an inverter type and a module count, a subinstallation made of identical copies of
 * one inverter configuration. Single-inverter configurations are computed lazily for each inverter
 * type over a rising range of module counts. Each is checked against voltage, current and nominal
 * power ratio limits, given a yield result and cached by module count. A request takes the cached
 * configuration whose module count divides the requested count and has the highest EnfEta. That
 * configuration is cloned, its inverter count is scaled, and it may get a phase imbalance check
 * before it is ranked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;
using RENMENO.EvbeZa.Contracts.Types;
using ResultContainerStringSize = RENMENO.EvbeZa.Domain.Calculation.SubgeneratorCalculations.ResultStringSize;

namespace RENMENO.EvbeZa.Domain.DesignProposition.GeneratorMatrix
{
  public class ConfigurationBuilder
  {
    private readonly QYPSubinstallation subinstCalculator;
    /// <summary>
    /// Per inverter type, the valid single-inverter configurations keyed by their ModulesCount;
    /// each cached entry has InverterCount 1 and is never handed out directly.
    /// </summary>
    private readonly Dictionary<InverterType, Dictionary<int, SubinstallationConfig>> cachedInverterConfigurations = new Dictionary<InverterType, Dictionary<int, SubinstallationConfig>>();
    /// <summary>
    /// Highest module count already tried per inverter type, so a later larger request only
    /// computes the counts above it. Entries are added together with those of the cache above.
    /// </summary>
    private readonly Dictionary<InverterType, int> maxModulesAlreadyCalculatedForInverterType = new Dictionary<InverterType, int>();
    private readonly IValuesProvider valueProvider;

    /// <summary>
    /// Amount of power that corresponds to the un-used power of all generators in the design
    /// The modules in this design proposition used for calculation are already deducted from this value)
    /// </summary>
    private double allOtherGeneratorsRemainingPower;


    /// <summary>
    /// All configuration inputs are read from valueProvider when a calculation runs, so cached
    /// results reflect the provider's values at that moment.
    /// </summary>
    public ConfigurationBuilder(IValuesProvider valueProvider)
    {
      this.valueProvider = valueProvider;
      subinstCalculator = new QYPSubinstallation();
    }

    public SubinstallationConfig GetSubinstallationConfiguration(InverterType invType, int modules)
    {
      // The two dictionaries get their keys together in CreateValidConfigurations, so when the
      // cache has the type the indexer on the second dictionary finds it too.
      if (!cachedInverterConfigurations.ContainsKey(invType) || maxModulesAlreadyCalculatedForInverterType[invType] < modules)
      {
        CreateValidConfigurations(invType, modules);
      }
      var configDict = cachedInverterConfigurations[invType];
      // Only configurations whose module count divides the request can be repeated to reach it
      // exactly. For 24 modules with cached counts 8, 12 and 13, the candidates are 8 and 12, and
      // the one with the higher EnfEta wins.
      var validConfigs = configDict
        .Where(x => modules % x.Key == 0)
        .OrderByDescending(x => x.Value.QypResult.EnfEta)
        .Select(x => x.Value);

      var usedConfig = validConfigs.FirstOrDefault();
      if (usedConfig != null)
      {
        // Cloning keeps the cached single-inverter entry unchanged while InverterCount, the
        // imbalance flag and the ranking are set for this request.
        var clone = usedConfig.GetClone();
        // For example, a 12-module configuration used for 24 modules gives 2 inverters.
        clone.InverterCount = modules / usedConfig.ModulesCount;
        // Single-phase inverters in a three-phase layout spread evenly only when their count is a
        // multiple of 3; other counts are checked for unacceptable imbalance.
        if (valueProvider.Config.FnQueryProjectUsesThreePhasesLayout() && invType.PhasesCount == 1 && clone.InverterCount % 3 != 0)
          clone.CausesInvalidImbalanceLoad = ConfigurationCausesInvalidImbalanceLoad(clone);
        // Ranking is computed after InverterCount is set because the economic ranking scales yield
        // and power by it.
        CalculateConfigurationRanking(clone);
        return clone;
      }

      // No cached configuration divides the module count, so an empty, non-efficient result with
      // zero inverters is returned instead of null.
      return new SubinstallationConfig
               {
                 InverterType = invType,
                 InverterCount = 0,
                 IsEfficient = false,
                 SubgeneratorConfigurations = new SubgeneratorConfig[0]
               };

    }

    /// <summary>
    /// Both dictionaries must be cleared together, or the progress record would stop configurations
    /// from being recomputed.
    /// </summary>
    public void ClearCache()
    {
      cachedInverterConfigurations.Clear();
      maxModulesAlreadyCalculatedForInverterType.Clear();
    }

    /// <summary>
    /// Extends the cache of one inverter type up to maxModulesToCalculateFor, trying each module
    /// count once and keeping only the counts that give a valid configuration.
    /// </summary>
    private void CreateValidConfigurations(InverterType invType, int maxModulesToCalculateFor)
    {
      #region Init Values

      if (!maxModulesAlreadyCalculatedForInverterType.ContainsKey(invType))
        maxModulesAlreadyCalculatedForInverterType.Add(invType, 0);
      if (!cachedInverterConfigurations.ContainsKey(invType))
        cachedInverterConfigurations.Add(invType, new Dictionary<int, SubinstallationConfig>());

      #endregion

      var powerFactor = invType.IsUtilizingReacPower ? valueProvider.PowerFactor : 1;
      var moduleRangeBoundaries = GetModuleRangeBoundaries(invType, powerFactor);
      var pModMppForCheckList = valueProvider.ChecklistPModMpp;
      // Item3 and Item4 of the boundaries are the lowest and highest module counts considered.
      // With boundaries 6..40, earlier progress 20 and a request for 30, the loop runs from 21 to
      // 30.
      var minModulesToCalculateFor = Math.Max(moduleRangeBoundaries.Item3, maxModulesAlreadyCalculatedForInverterType[invType] + 1);
      var maxModulesToCalculateForAtMost = Math.Min(moduleRangeBoundaries.Item4, maxModulesToCalculateFor);
      for (var modules = minModulesToCalculateFor; modules <= maxModulesToCalculateForAtMost; modules++)
      {
        // Progress is recorded before the validity checks, so module counts that yield no valid
        // configuration are not tried again.
        maxModulesAlreadyCalculatedForInverterType[invType] = modules;
        ResultContainerStringSize proposedConfig =
          SubgeneratorCalculations.CalculateSubgeneratorSize(invType, 1, powerFactor, valueProvider.Generator.PvModule,
                                                             modules, moduleRangeBoundaries.Item1, moduleRangeBoundaries.Item2, valueProvider.Generator.UModMPPdes.Value);
        // The proposed string layout is kept only if it uses exactly the requested number of
        // modules.
        if (proposedConfig.ModulesTotal.Equals(modules))
        {
          // One subgenerator is created per inverter input, lettered A, B, C… from ASCII 65. Its
          // PGen is the checklist module power times strings times string length.
          var config = new SubinstallationConfig()
          {
            SubgeneratorConfigurations = Enumerable.Range(0, invType.InputCount).Select(
              x => new SubgeneratorConfig()
              {
                IndexLetter = Convert.ToChar(65 + x).ToString(),
                StringCount = proposedConfig.StringsCount[x],
                StringLen = proposedConfig.ModulesPerString[x],
                Generator = valueProvider.Generator,
                PGen = pModMppForCheckList * proposedConfig.StringsCount[x] * proposedConfig.ModulesPerString[x]
              }).ToArray(),
            NominalPowerRatio = CalculateNomPowerRatio(invType, powerFactor, pModMppForCheckList * modules),
          };

          // The yield calculation runs only for configurations that pass the checklist.
          if (IsConfigurationValid(config, invType))
          {
            // Every input gets the same generator values and PV module, each with its own string
            // count and string length.
            var qypResult = subinstCalculator.Calculate(invType, valueProvider.MaxEffectivePowerRatio, Enumerable.Range(0, invType.InputCount).Select(x => valueProvider.GeneratorValues).ToArray(),
                                                        valueProvider.GridVoltage, powerFactor, config.SubgeneratorConfigurations.Select(x => Tuple.Create(x.StringCount, x.StringLen)).ToArray(),
                                                        Enumerable.Range(0, invType.InputCount).Select(x => valueProvider.Generator.PvModule).ToArray());
            config.QypResult = qypResult;
            config.InverterType = invType;
            config.InverterCount = 1;
            SetAdditionalConfigurationProperties(config);
            // Cached configurations describe one inverter; GetSubinstallationConfiguration scales
            // InverterCount on a clone.
            AddConfig(config);
          }
        }
      }
    }

    private void AddConfig(SubinstallationConfig config)
    {
      // Needs the inner dictionary created in CreateValidConfigurations. Dictionary.Add throws if
      // the type already has an entry with the same ModulesCount.
      cachedInverterConfigurations[config.InverterType].Add(config.ModulesCount, config);
    }

    private void SetAdditionalConfigurationProperties(SubinstallationConfig config)
    {
      config.IsWithoutTransformerAndModuleNeedsGrounding = valueProvider.Generator.PvModule.IsGeneratorGroundRequired && config.InverterType.IsWithoutTransformer;
    }

    /// <summary>
    /// Returns null when either the inverter type or the module count is not cached.
    /// </summary>
    private SubinstallationConfig GetConfig(InverterType invType, int modules)
    {
      SubinstallationConfig result = null;
      if (cachedInverterConfigurations.ContainsKey(invType))
      {
        if (cachedInverterConfigurations[invType].ContainsKey(modules))
          result = cachedInverterConfigurations[invType][modules];
      }
      return result;
    }

    private Tuple<int, int, int, int> GetModuleRangeBoundaries(InverterType invType, double powerFactor)
    {
      // Item1 and Item2 are passed on to the string sizing; Item3 and Item4 bound the module
      // counts tried.
      var moduleRangeBoundaries = ModulauslegungCalculation.CalculateConnectableModulesCountBoundaries(
        invType, powerFactor, valueProvider.Generator.UModMPPmin.Value, valueProvider.Generator.UMod0Tmin.Value,
        valueProvider.Generator.PvModule.UModMax, valueProvider.ModuleRangeCalculationPModMpp,
        CalculateNomPowerRatioMinimum(invType), valueProvider.NomPowerRatioMax);
      return moduleRangeBoundaries;
    }

    /// <summary>
    /// Checks if the generator configuration is valid
    /// </summary>
    /// <param name="conf">Generator configuration</param>
    /// <param name="inverterType"></param>
    /// <returns>True if composition is valid, false otherwise</returns>
    public bool IsConfigurationValid(SubinstallationConfig conf, InverterType inverterType)
    {
      // Total generator power at checklist module power; each subgenerator's share of it scales
      // the current allowed on its input.
      var pGenTotal = conf.SubgeneratorConfigurations.Sum(x => x.ModulesCount) * valueProvider.ChecklistPModMpp;
      // The original input index is captured before filtering out empty subgenerators, so inverter
      // limit arrays stay aligned with input positions.
      var subgeneratorsWithIndex =
        conf.SubgeneratorConfigurations.Select((x, i) =>
          new { Conf = x, Index = i, State = new SubinstallationState() })
              //Consider only subgenerators that really exist, for subinstallations with less gens than DataBase.GeneratorInputCount
              .Where(x => x.Conf.StringCount > 0 && x.Conf.StringLen > 0).ToList();

      subgeneratorsWithIndex.Iter(
        stateAndIndex =>
          {
            var state = stateAndIndex.State;
            var subgen = stateAndIndex.Conf;
            var index = stateAndIndex.Index;

            var voltages = CalculateVoltagesPerString(subgen.StringLen);
            var uGenPhysicalMin = voltages.UGenMPPmin;
            var uGenPhysicalDes = voltages.UGenMPPdes;
            var uGen0Tk = voltages.UGen0TK;

            //IGenDCmaxCheck
            var iGenDCmax = CalculateIGenDCMax(valueProvider.Generator.PvModule.IModMPP, subgen.StringCount);

            //UGen0TminCheck
            var uGen0Tmin = Math.Min(inverterType.UInvDCmax, valueProvider.Generator.PvModule.UModMax);
            // Open-circuit string voltage at minimum temperature must not exceed the lower of the
            // inverter's DC maximum and the module's maximum voltage.
            state.SetValueState(SDChecklistState.UGen0TminCheck, uGen0Tk <= uGen0Tmin);
            //UGenMPPdesCheck
            var uGenMppDmin = inverterType.GetMinMPPvoltage(valueProvider.GridVoltage);
            state.SetValueState(SDChecklistState.UGenMPPdesCheck, uGenPhysicalDes >= uGenMppDmin);

            //UGenMPPminCheck
            state.SetValueState(SDChecklistState.UGenMPPminCheck, uGenPhysicalMin >= uGenMppDmin);

            //UGenMPPminACCheck
            var powerFactor = inverterType.IsUtilizingReacPower ? valueProvider.PowerFactor : 1;
            // The AC-side minimum MPP voltage is evaluated at 110% of grid voltage with the
            // inverter's power factor, or 1 when it does not use reactive power.
            var uGenMppMinAc = inverterType.GetMinMPPvoltage(valueProvider.GridVoltage * 1.1, powerFactor);
            state.SetValueState(SDChecklistState.UGenMPPminACCheck, uGenPhysicalMin >= uGenMppMinAc);

            //IGenDCmaxCheck
            var iInverterDCMax = CalculateIInverterDCMaxPerm(
              subgen.PGen / pGenTotal, inverterType.GetEffectivePowerDC(inverterType.PowerFactorMin), inverterType.IInvDCMax[
                conf.SubgeneratorConfigurations.Length <= inverterType.IInvDCMax.Length ? index : 0],
              uGenPhysicalDes);
            // The allowed current uses this subgenerator's share PGen / pGenTotal. The per-input
            // limit is taken at the input index when the limits array has an entry per
            // subgenerator, otherwise from its first entry.
            state.SetValueState(SDChecklistState.IGenDCmaxCheck, iGenDCmax <= iInverterDCMax);

            //IGenDCSC
            if (inverterType.IInvSCMax[index].HasValue)
            {
              // A short-circuit limit is checked only when the inverter defines one for this
              // input; otherwise the check passes.
              state.SetValueState(SDChecklistState.IGenDCSCCheck,
                                  valueProvider.Generator.PvModule.IModSC <= inverterType.IInvSCMax[index]);
            }
            else
            {
              state.SetValueState(SDChecklistState.IGenDCSCCheck, true);
            }
          }
        );

      var subinstState = new SubinstallationState();
      // Merges every subgenerator's individual check results into one subinstallation state.
      subgeneratorsWithIndex.Iter(x => subinstState.SetCompleteState(x.State));

      if (valueProvider.Config.IncludeNomPowerRatioCheck)
      {
        // Nominal power ratio bounds are checked only when the project configuration enables them.
        subinstState.AddNomPowerRatioCheckLower(conf.NominalPowerRatio, CalculateNomPowerRatioMinimum(inverterType));
        subinstState.AddNomPowerRatioCheckUpper(conf.NominalPowerRatio, valueProvider.NomPowerRatioMax);
      }

      // Besides a fully OK state, the State12 outcome is also accepted as valid.
      return subinstState.IsOK || subinstState.State == SDSubinstallationState.State12;
    }

    private double CalculateIGenDCMax(double iModMpp, int stringCount)
    {
      var iGenDCmax = SubgeneratorCalculations.CalculateGeneratorCurrent(iModMpp, stringCount);
      return iGenDCmax;
    }

    private double CalculateIInverterDCMaxPerm(double loadingRatio, double pInvDCmax, double iInvMax, double uGenMPPdes)
    {
      return SubgeneratorCalculations.CalculateMaxCurrentForInverterInput(loadingRatio, pInvDCmax, iInvMax, uGenMPPdes);
    }

    private SubgeneratorCalculations.ResultContainerStringVoltage CalculateVoltagesPerString(int modulesPerString)
    {
      var result = SubgeneratorCalculations.CalculateVoltagesPerString(valueProvider.Generator.UMod0Tmin.Value,
                                                                valueProvider.Generator.UModMPPmin.Value,
                                                                valueProvider.Generator.UModMPPmax.Value,
                                                                valueProvider.Generator.UModMPPdes.Value,
                                                                modulesPerString);
      return result;
    }

    private double CalculateNomPowerRatioMinimum(InverterType inverterType)
    {
      // The location-based minimum comes as a percentage and is divided by 100; the lower value
      // wins, so 85% against a dynamic minimum of 0.9 gives 0.85.
      var percentage = SubinstallationCalculations.CalculateNominalPowerMin(valueProvider.Location,
        inverterType, valueProvider.MaxEffectivePowerRatio) / 100.0;
      var comparison = valueProvider.DynamicNomPowerMinimum;
      return Math.Min(percentage, comparison);
    }

    private double CalculateNomPowerRatio(InverterType invType, double powerFactor, double pGenTotal)
    {
      return SubinstallationCalculations.CalculateNominalPowerRatio(invType.GetEffectivePowerDC(powerFactor), pGenTotal);
    }

    private void CalculateConfigurationRanking(SubinstallationConfig config)
    {
      // Economic ranking uses productivity from yearly yield times inverter count divided by 1000,
      // total PGen times inverter count, and the investment ratio. Any other recommendation type
      // ranks by efficiency.
      if (valueProvider.Config.RecommendationType == RecommendationType.Economic)
        config.Ranking =
          SubinstallationCalculations.CalculateProductivity(
            config.QypResult.YearlyYield * config.InverterCount / 1000.0,
            config.SubgeneratorConfigurations.Sum(x => x.PGen) * config.InverterCount, config.InverterCount,
            config.InverterType, valueProvider.InvInvestmentRatio);
      else
        //RecommendationType.Efficiency
        config.Ranking = config.QypResult.Efficiency;
    }


    /// <summary>
    /// Adds the inverters one at a time to the least loaded of the three phases, starting from the
    /// loads already present. It sums how far the largest phase exceeds the allowed imbalance over
    /// both the smallest and the middle phase. It returns true when the remaining generator power
    /// times NomPowerRatioMax cannot cover that excess.
    /// </summary>
    public bool ConfigurationCausesInvalidImbalanceLoad(SubinstallationConfig conf)
    {
      //create an array holding the values for L1, L2, L3 so that the inverters can be added iteratively
      //first: determine all power from l1 to l3
      var allLs = valueProvider.Config.FnQueryPowerOnPhases();
      double[] lines = { allLs.Item1, allLs.Item2, allLs.Item3 };

      for (var i=0; i < conf.InverterCount; i++)
      {
        // Ties go to the lowest phase index. From loads 0,0,0 with four 5 kW inverters the phases
        // become 10,5,5, so plMax − plMin = 5 and plMax − middle = 5.
        var minimumLineIndex = IndexOfMinFrom3(lines);
        lines[minimumLineIndex] += conf.InverterType.PInvACnom;
      }
      var plMin = lines[IndexOfMinFrom3(lines)];
      var plMax = Math.Max(lines[0], Math.Max(lines[1], lines[2]));

      // Takes the middle phase load, which lies within the min–max range, after sorting the
      // three phase loads in ascending order.
      var lSecondMin = lines.OrderBy(x => x).ElementAt(1);
      double resultSum = 0;
      // With MaxImbalanceLoad 4.6 in the example above, each difference exceeds it by 0.4, giving
      // resultSum 0.8.
      if (plMax - plMin > valueProvider.MaxImbalanceLoad)
        resultSum = plMax - plMin - valueProvider.MaxImbalanceLoad;
      if (plMax - lSecondMin > valueProvider.MaxImbalanceLoad)
        resultSum += plMax - lSecondMin - valueProvider.MaxImbalanceLoad;

      // ModulesLeft is nullable; if it is null the sums below stay null and the final comparison
      // is false, so no invalid imbalance is reported.
      double? remainingGeneratorModules = valueProvider.Generator.ModulesLeft - conf.ModulesCount;
      double? remainingPowerOfAllGenerators = remainingGeneratorModules *
                                              valueProvider.Generator.PvModule.PModMPP;

      var allGeneratorsExceptConfiguredOne =
        valueProvider.Config.FnQueryAllInvolvedGenerators().
          Where(x => x.ManagedId != valueProvider.Generator.ManagedId);
      // Overwrites the field on every call; other generators with no ModulesLeft count as zero
      // power.
      allOtherGeneratorsRemainingPower = allGeneratorsExceptConfiguredOne.Select(
        x => (x.ModulesLeft ?? 0) * x.PvModule.PModMPP).Sum();
      var realRemainingPowerToTheMax = remainingPowerOfAllGenerators + allOtherGeneratorsRemainingPower;
      var remainingPossiblePowerToTheMax = realRemainingPowerToTheMax * valueProvider.NomPowerRatioMax;

      return remainingPossiblePowerToTheMax < resultSum;
    }

    /// <summary>
    /// Returns the index of the smallest of the first three values, preferring the lower index on
    /// ties: 5,5,0 gives 2 and 1,1,1 gives 0.
    /// </summary>
    private int IndexOfMinFrom3(Double[] array)
    {
      var minimumIndex = 0;
      if (array[0] > array[1])
        minimumIndex = 1;

      if (array[minimumIndex] > array[2])
        return 2;

      return minimumIndex;
    }
  }
}
