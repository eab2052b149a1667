/*
 * Searches for combinations of inverter proposals that together use all modules of the project's
 * generators, nesting at most three subinstallations per layout. Initialize must run before any
 * CalculateProposals call, because it sets the candidate inverters, the smallest inverter DC power
 * and the per-level proposal limit. Each level takes proposals, subtracts the connected modules,
 * extends a clone of the partial layout and either recurses over every inverter with the remaining
 * modules or, once none remain, runs the imbalance check. Layouts that pass get yield, ratio and
 * ranking values and are reported through ConfigurationFound. Configurations are cached per
 * inverter and proposal, so layouts can share them and their results are computed once.
 */
namespace RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.Calculation;
    using static RENMENO.EvbeZa.Domain.Calculation.SubinstallationCalculations;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;
    using RENMENO.EvbeZa.Domain.Utilities;

    /// <summary>
    /// Creates a configuration for a project by the specified parameters.
    /// </summary>
    public class ConfigurationsBuilder
    {
        /// <summary>
        /// Candidate inverter types set by Initialize, and tried again at every recursion level.
        /// </summary>
        private IEnumerable<InverterType> _inverters;

        private IValuesProvider _valueProvider;

        /// <summary>
        /// Upper bound on the proposals taken for one inverter at one recursion level.
        /// </summary>
        private int _proposalsPerInverter;

        /// <summary>
        /// Smallest PInvDCmax among the candidates, used as the threshold for leftover module
        /// power; it is 0 for an empty list, which disables that check.
        /// </summary>
        private double _minimumInvDcPower;

        private QYPSubinstallation _yieldCalculator = new QYPSubinstallation();

        /// <summary>
        /// Cache keyed first by inverter, then by proposal using ProposalComparer; a proposal
        /// reached along different recursion paths yields the same SubinstallationConfig instance.
        /// </summary>
        private Dictionary<InverterType, Dictionary<ResultContainerProposalValues, SubinstallationConfig>> _cachedConfigurations = new Dictionary<InverterType, Dictionary<ResultContainerProposalValues, SubinstallationConfig>>();

        /// <summary>
        /// Raised once for each complete layout that passes the imbalance checks.
        /// </summary>
        public event EventHandler<SubprojectLayoutEventArgs> ConfigurationFound;

        public ConfigurationsBuilder(IValuesProvider values)
        {
            this._valueProvider = values;
        }

        public void Initialize(IEnumerable<InverterType> inverterTypes)
        {
            this._inverters = inverterTypes;
            // Sorting ascending and taking the first value gives the minimum DC power.
            this._minimumInvDcPower = inverterTypes.OrderBy(x => x.PInvDCmax).Select(x => x.PInvDCmax).FirstOrDefault();
            this._proposalsPerInverter = this.GetMaximumNumberOfProposals(this._inverters.Count());
        }

        /// <summary>
        /// Gets the maximum number of proposals possible.
        /// </summary>
        /// <param name="inverterCount">The inverter count.</param>
        /// <returns>The maximum number of proposals.</returns>
        private int GetMaximumNumberOfProposals(int inverterCount)
        {
            double proposalMax = this._valueProvider.Config.MaximumNumberOfProposals;
            // The cube root fits the three nesting levels: for a maximum of 1000 this is 10 per
            // level.
            double proposalPerInverter = Math.Pow(proposalMax, 1.0 / 3); // Maximaler Wurzelexponent
            // The per-level share is split across the inverters and rounded to even: 10 / 4 = 2.5
            // rounds to 2, and 10 / 3 ≈ 3.33 rounds to 3.
            int ret = (int)Math.Round(proposalPerInverter / (inverterCount));
            // At least one proposal per inverter is always allowed.
            return Math.Max(ret, 1);
        }

        /// <summary>
        /// Guards _cachedConfigurations when several CalculateProposals calls run at once.
        /// </summary>
        private readonly object _syncRoot = new object();

        /// <summary>
        /// Calculates configurations for a sub project.
        /// </summary>
        /// <param name="inverter">Inverter to evaluate.</param>
        /// <param name="moduleCount">The module count per generator.</param>
        public void CalculateProposals(InverterType inverter, int[] moduleCount)
        {
            // Starts the recursion from an empty layout; moduleCount holds one count per
            // generator, in the order of Generators.
            this.CalculateProposals(new SubprojectLayout(), inverter, moduleCount);
        }

        private void CalculateProposals(SubprojectLayout unfinishedConfiguration, InverterType inverter, int[] moduleCount)
        {
            // At most _proposalsPerInverter proposals are kept, in the order the calculation
            // returns them.
            var proposals = this.GetProposals(inverter, moduleCount).Take(this._proposalsPerInverter);

            foreach (var proposal in proposals)
            {
                var remainingModules = this.CalculateRemainingModules(proposal, moduleCount);

                // Check: Remainingmodules peak power is < inverter Pmin
                var remainingPeakPower = this.CalculateRemainingPeakPower(remainingModules);
                // Leftover modules with some power, but less than the smallest inverter accepts,
                // would stay unused. Example: 50 modules of 300 W and a proposal of 2 inverters ×
                // 2 strings × 10 modules leaves 10 modules (3000 W); with a 5000 W minimum the
                // proposal drops to 1 inverter, leaving 30 modules (9000 W). The new remainder is
                // not checked again.
                if (remainingPeakPower > 0 && remainingPeakPower < this._minimumInvDcPower)
                {
                    if (proposal.InverterCount <= 1)
                    {
                        // A single-inverter proposal cannot be reduced further, so it is skipped.
                        continue;
                    }
                    else
                    {
                        // This decrements the proposal object itself, before it is used as a cache
                        // key in GetConfiguration.
                        proposal.InverterCount--;
                        remainingModules = this.CalculateRemainingModules(proposal, moduleCount);
                    }
                }
                var configuration = this.GetConfiguration(proposal, inverter);

                // A transformerless inverter cannot serve modules that require grounding, so the
                // branch is dropped.
                if (configuration.IsWithoutTransformerAndModuleNeedsGrounding)
                {
                    continue;
                }

                // Each proposal extends a clone of the partial layout rather than the layout that
                // was passed in.
                var subinstallation = (SubprojectLayout)unfinishedConfiguration.Clone();
                subinstallation.SubinstallationConfigurations.Add(configuration);

                // A zero sum means every module is connected, so the layout is complete.
                if (remainingModules.Sum() == 0)
                {
                    //  Imbalance: PmaxDiff < 4600W
                    if (this.CausesInvalidImbalanceLoad(subinstallation))
                    {
                        continue;
                    }
                    // Only complete layouts that pass the imbalance checks are evaluated and
                    // reported.
                    this.AddConfigurationResult(subinstallation);
                }
                else if (subinstallation.SubinstallationConfigurations.Count < 3) 
                {
                    // Not all modules used yet
                    foreach (var nextInverter in this._inverters)
                    {
                        // Every inverter, including the current one, is tried for the remainder. A
                        // layout that still has modules left after three subinstallations is
                        // dropped without being reported.
                        this.CalculateProposals(subinstallation, nextInverter, remainingModules);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the module configurations for a project sub part with the specified inverter and the project generators.
        /// </summary>
        /// <param name="inverter">The inverter.</param>
        /// <param name="remainingModules">The remaining modules per generator.</param>
        /// <returns></returns>
        private IList<ResultContainerProposalValues> GetProposals(InverterType inverter, int[] remainingModules)
        {
            // Per-generator arrays follow the order of Generators and match remainingModules by
            // index; the voltage values are read with .Value, which throws if one is unset. The
            // maximum nominal power ratio is scaled by 100, so 1.2 becomes 120.
            return SubinstallationCalculations.CalculateSubgeneratorProposals(
                                    inverter,
                                    this._valueProvider.PowerFactor,
                                    this._valueProvider.Generators.Select(x => x.PvModule).ToArray(),
                                    remainingModules,
                                    this._valueProvider.Generators.Select(x => x.UModMPPdes.Value).ToArray(),
                                    this._valueProvider.Generators.Select(x => x.UModMPPmin.Value).ToArray(),
                                    this._valueProvider.Generators.Select(x => x.UMod0Tmin.Value).ToArray(),
                                    this._valueProvider.DynamicNomPowerMinimum,
                                    SubinstallationCalculations.CalculateNominalPowerMin(this._valueProvider.Location, inverter, this._valueProvider.MaxEffectivePowerRatio),
                                    this._valueProvider.NomPowerRatioMax * 100).ToList();
        }

        /// <summary>
        /// Gets the output configuration for an existing inverter proposal.
        /// </summary>
        /// <param name="proposal">The proposal.</param>
        /// <param name="inverter">The inverter.</param>
        /// <returns></returns>
        private SubinstallationConfig GetConfiguration(ResultContainerProposalValues proposal, InverterType inverter)
        {
            // The check, the insert and the read happen under one lock, so two threads cannot both
            // add the same key.
            lock (this._syncRoot)
            {
                if (!this._cachedConfigurations.ContainsKey(inverter))
                {
                    // ProposalComparer defines when two proposals count as the same cache key.
                    this._cachedConfigurations.Add(inverter, new Dictionary<ResultContainerProposalValues, SubinstallationConfig>(new ProposalComparer()));
                }
                if (!this._cachedConfigurations[inverter].ContainsKey(proposal))
                {
                    var config = this.CreateConfiguration(proposal, inverter);
                    this._cachedConfigurations[inverter].Add(proposal, config);
                }
                // The cached instance is returned, so one configuration object can belong to
                // several layouts.
                return this._cachedConfigurations[inverter][proposal];
            }
        }

        private SubinstallationConfig CreateConfiguration(ResultContainerProposalValues proposal, InverterType inverter)
        {
            // Inputs without a generator (index −1) are left out. The remaining inputs get letters
            // A, B, C… by their position in the filtered list, and PGen comes from the module's
            // MPP power, the string length and the string count.
            var result = new SubinstallationConfig()
            {
                InverterCount = proposal.InverterCount,
                SubgeneratorConfigurations = proposal.ValuesPerInput.Where(x => x.GeneratorIndex != -1)
                .Select((x, i) => new SubgeneratorConfig()
                                    {
                                        IndexLetter = Convert.ToChar(65 + i).ToString(),
                                        Generator = (x.GeneratorIndex != -1) ? this._valueProvider.Generators[x.GeneratorIndex] : null,
                                        PGen = this.CalculatePGen(this._valueProvider.Generators[x.GeneratorIndex], x.StringsCount, x.ModulesPerString),
                                        StringCount = x.StringsCount,
                                        StringLen = x.ModulesPerString,
                                    })
                .ToArray(),
                InverterType = inverter
            };
            // The grounding flag must be set here, because CalculateProposals reads it right after
            // GetConfiguration.
            this.SetGroundingRequirements(result);
            return result;
        }

        /// <summary>
        /// Determines if the subproposal needs grounding and the selected inverter type has no transformer.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void SetGroundingRequirements(SubinstallationConfig configuration)
        {
            // One subgenerator whose module requires grounding is enough. The flag is only ever
            // set to true here, never reset.
            bool needsGrounding = configuration.SubgeneratorConfigurations.Any(x => x.Generator.PvModule.IsGeneratorGroundRequired);
            if (needsGrounding && !configuration.InverterType.IsWithTransformer)
            {
                configuration.IsWithoutTransformerAndModuleNeedsGrounding = true;
            }
        }

        /// <summary>
        /// Calculates the remaining modules for the specified values for each generator.
        /// </summary>
        /// <param name="proposal">The proposal.</param>
        /// <param name="moduleCount">The modules the defined generators could use of the sub project.</param>
        /// <returns>The remaining module counts for each generator of the subproject.</returns>
        private int[] CalculateRemainingModules(ResultContainerProposalValues proposal, int[] moduleCount)
        {
            // Sized by the generator count and filled by generator index; moduleCount is expected
            // to have the same length.
            var connectedModules = new int[this._valueProvider.Generators.Length];
            foreach (var input in proposal.ValuesPerInput.Where(x => x.GeneratorIndex != -1))
            {
                // Modules per generator are inverters × strings × string length. Example: 2
                // inverters, generator 0 with 2 strings of 8 modules uses 32, and generator 1 with
                // 1 string of 10 modules uses 20; counts {40, 30} leave {8, 10}.
                connectedModules[input.GeneratorIndex] += proposal.InverterCount * input.StringsCount * input.ModulesPerString;
            }
            return Enumerable.Range(0, moduleCount.Length).Select(i => moduleCount[i] - connectedModules[i]).ToArray();
        }

        /// <summary>
        /// Calculates the PDC,Peak for the specified modules for each generator.
        /// </summary>
        /// <param name="remainingModules">The remaining modules.</param>
        /// <returns>The estimated power output in W.</returns>
        private double CalculateRemainingPeakPower(int[] remainingModules)
        {
            // Remaining modules times each generator's module MPP power, summed over all
            // generators; for {8, 10} with 300 W and 250 W modules this gives 4900 W.
            return remainingModules.Select((x, i) => x * this._valueProvider.Generators[i].PvModule.PModMPP).Sum();
        }

        /// <summary>
        /// Calculates the nominal power PGen for the specified generator.
        /// </summary>
        /// <param name="generator">The generator.</param>
        /// <param name="stringsCount">The strings count.</param>
        /// <param name="modulesPerString">The modules per string.</param>
        /// <returns>PGen value</returns>
        private double CalculatePGen(Generator generator, int stringsCount, int modulesPerString)
        {
            if (generator != null)
            {
                // Returns 0 when no generator is given.
                return SubgeneratorCalculations.CalculateGeneratorPower(generator.PvModule.PModMPP, modulesPerString, stringsCount);
            }
            return 0;
        }

        /// <summary>
        /// Determines if the distribution of inverters causes an invalid imbalance load.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <returns>True if an invalid imbalance load exists.</returns>
        private bool CausesInvalidImbalanceLoad(SubprojectLayout configuration)
        {
            var result = false;
            // The new layout's inverters are combined with the subinstallations already in the
            // value provider, so the balance is judged for the whole project.
            var distributions = configuration.SubinstallationConfigurations.Select(x => new PhaseDistribution(x.InverterType, x.InverterCount))
                .Concat(this._valueProvider.Subinstallations.Select(x => new PhaseDistribution(x))).ToList();

            // The optimizer is called for its effect on the list, before the per-phase sums are
            // read from it.
            ImbalanceOptimizer.Optimize(distributions);
            // Power on each of the three phases is the sum of power per inverter × inverters on
            // that phase; phases of 4600, 3000 and 0 W give a spread of 4600 W.
            var imbalances = Enumerable.Range(0, 3).Select(i => distributions.Sum(x => x.PowerPerInverter * x.InvertersOnPhase[i])).ToArray();
            var imbalancePower = imbalances.Max() - imbalances.Min();
            if (imbalancePower > this._valueProvider.MaxImbalanceLoad)
            {
                result = true;
            }

            // VDE Compatibility!
            if (this._valueProvider.Config.IncludeVDECompatibilityCheck)
            {
                var infCalculator = new UnbalancedLoadCalculator(distributions);
                // The VDE check uses a fixed 4600 W limit, independent of MaxImbalanceLoad.
                if (infCalculator.MaximumUnbalancedLoad > 4600)
                {
                    result = true;
                }
            }
            // Either check alone can mark the layout invalid.
            return result;
        }

        /// <summary>
        /// Adds the configuration result.
        /// </summary>
        /// <param name="completeConfiguration">The complete configuration.</param>
        private void AddConfigurationResult(SubprojectLayout completeConfiguration)
        {
            foreach (var config in completeConfiguration.SubinstallationConfigurations)
            {
                // Configurations are shared through the cache, so each one is locked, and a set
                // QypResult means its values were already computed.
                lock (config)
                {
                    if (config.QypResult != null)
                    {
                        continue;
                    }
                    // Order matters: the ranking reads QypResult, which the yield prognosis sets.
                    this.CalculateYieldPrognosis(config);
                    this.CalculateNomPowerRatio(config);
                    this.CalculateFinalRanking(config);
                }
            }
            // The aggregates run after every subinstallation has its own values, because they read
            // QypResult and Ranking.
            this.AggregateNominalACPower(completeConfiguration);
            this.AggregateSpecEnergyYield(completeConfiguration);
            this.AggregateFinalRanking(completeConfiguration);
            this.OnConfigurationFound(completeConfiguration);
        }

        /// <summary>
        /// Calculates the output of the QYP calculations to the configuration.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void CalculateYieldPrognosis(SubinstallationConfig configuration)
        {
            // Each subgenerator's generator values are found by the generator's position in
            // Generators, and its string count and length are passed as pairs.
            configuration.QypResult = this._yieldCalculator.Calculate(configuration.InverterType, this._valueProvider.MaxEffectivePowerRatio,
                configuration.SubgeneratorConfigurations.Select(x => this._valueProvider.GeneratorValues[this._valueProvider.Generators.ToList().IndexOf(x.Generator)]).ToArray(),
                this._valueProvider.GridVoltage,
                this._valueProvider.PowerFactor,
                configuration.SubgeneratorConfigurations.Select(x => Tuple.Create(x.StringCount, x.StringLen)).ToArray(),
                configuration.SubgeneratorConfigurations.Select(x => x.Generator.PvModule).ToArray());
        }

        /// <summary>
        /// Calculates the ratio between nominal power and PGen.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void CalculateNomPowerRatio(SubinstallationConfig configuration)
        {
            configuration.NominalPowerRatio = SubinstallationCalculations.CalculateNominalPowerRatio(configuration.InverterType.GetEffectivePowerDC(this._valueProvider.PowerFactor),
                configuration.SubgeneratorConfigurations.Sum(x => x.PGen));                
        }

        /// <summary>
        /// Calculates the final ranking.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void CalculateFinalRanking(SubinstallationConfig configuration)
        {
            if (this._valueProvider.Config.RecommendationType == RecommendationType.Economic)
            {
                // In economic mode the ranking is a productivity value, with the yearly yield
                // divided by 1000; otherwise it is the QYP efficiency.
                configuration.Ranking = SubinstallationCalculations.CalculateProductivity(configuration.QypResult.YearlyYield / 1000,
                    configuration.SubgeneratorConfigurations.Sum(x => x.PGen),
                    configuration.InverterCount, configuration.InverterType, this._valueProvider.InvInvestmentRatio);
            }
            else
            {
                configuration.Ranking = configuration.QypResult.Efficiency;
            }
        }

        private void AggregateSpecEnergyYield(SubprojectLayout configuration)
        {
            var energyYield = configuration.SubinstallationConfigurations.Sum(x => x.QypResult.YearlyYield);
            var generatorPower = configuration.SubinstallationConfigurations.SelectMany(x => x.SubgeneratorConfigurations).Sum(x => x.PGen);
            // Specific yield is the total yearly yield divided by the total PGen of all
            // subgenerators. For example, 9000 from a PGen of 10 gives 900.
            configuration.SpecEnergyYield = energyYield / generatorPower;
        }

        /// <summary>
        /// Calculates the nominal ac power of all subinstallations (aggregates inverters power).
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void AggregateNominalACPower(SubprojectLayout configuration)
        {
            // Each term is the inverter count × PInvACnom / 1000, so 3 inverters of 5000
            // contribute 15.
            configuration.NominalACPower = configuration.SubinstallationConfigurations.Sum(x => x.InverterCount * x.InverterType.PInvACnom / 1000);
        }

        /// <summary>
        /// Calculates the aggregated ranking of all subinstallations.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void AggregateFinalRanking(SubprojectLayout configuration)
        {
            var configurationCount = configuration.SubinstallationConfigurations.Count;
            // A plain average of the subinstallation rankings; a layout reaching this point has at
            // least one configuration, so the count is never zero.
            configuration.Ranking = configuration.SubinstallationConfigurations.Sum(x => x.Ranking) / configurationCount;
        }

        /// <summary>
        /// Tells that a configuration was found.
        /// </summary>
        /// <param name="layout">The layout.</param>
        protected void OnConfigurationFound(SubprojectLayout layout)
        {
            // The event is raised only if a handler is attached.
            if (this.ConfigurationFound != null)
            {
                this.ConfigurationFound(this, new SubprojectLayoutEventArgs(layout));
            }
        }
    }

    /// <summary>
    /// Event payload that carries one complete layout to ConfigurationFound handlers.
    /// </summary>
    public class SubprojectLayoutEventArgs : EventArgs
    {
        public SubprojectLayout Configuration { get; private set; }

        public SubprojectLayoutEventArgs(SubprojectLayout configuration)
        {
            this.Configuration = configuration;
        }
    }
}
