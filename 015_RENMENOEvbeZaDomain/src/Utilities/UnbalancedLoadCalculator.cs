/*
 * Estimates how unevenly inverter power is spread over three phases across a set of
 * subinstallations. Each phase distribution is expanded into one InverterConfiguration per
 * inverter and phase. Inverters that are neither power-balancer compatible nor have PhasesCount 3
 * always count as unbalanced. Balancer-compatible inverters count only where one phase holds more
 * of them than another. The nominal AC powers of the unbalanced inverters are summed per phase,
 * and the largest sum becomes MaximumUnbalancedLoad. All results are computed in the internal
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Utilities
{
    /// <summary>
    /// One inverter placed on one phase of a subinstallation; the phase is 0, 1 or 2, and a freshly
    /// built value has Phase 0 until it is set.
    /// </summary>
    struct InverterConfiguration
    {
        public InverterType Type { get; set; }
        public Subinstallation Subinstallation { get; set; }
        public int Phase { get; set; }
    }

    /// <summary>
    /// Results are fixed after construction and are read through MaximumUnbalancedLoad and
    /// GetLargestUnbalancedSubinstallation.
    /// </summary>
    public class UnbalancedLoadCalculator
    {
        /// <summary>
        /// Every inverter of every distribution, one entry per inverter on each phase it is
        /// assigned to.
        /// </summary>
        IEnumerable<InverterConfiguration> _phaseConfigurations;
        /// <summary>
        /// Inverters counted towards the imbalance, ordered by nominal AC power with the highest
        /// first.
        /// </summary>
        IEnumerable<InverterConfiguration> _unbalancedConfigurations;

        #region public api
        /// <summary>
        /// Returns the maximum power that would be imbalanced on a single phase over all three phases.
        /// </summary>
        public double MaximumUnbalancedLoad { get; private set; }

        /// <summary>
        /// Creates an instance of the UnbalancedLoadCalculator with the subinstallation priovided with.
        /// </summary>
        /// <param name="subinstallations"></param>
        public UnbalancedLoadCalculator(IEnumerable<Subinstallation> subinstallations)
            : this(subinstallations.Select(x => new PhaseDistribution(x)))
        {
        }

        /// <summary>
        /// Returns the subinstallations that largest part of the unbalance.
        /// </summary>
        /// <returns></returns>
        public Subinstallation GetLargestUnbalancedSubinstallation()
        {
            // Picks the subinstallation of the most powerful unbalanced inverter; FirstOrDefault
            // yields the default value when nothing is unbalanced.
            return _unbalancedConfigurations.OrderByDescending(x => x.Type.PInvACnom)
                .Select(x => x.Subinstallation)
                .FirstOrDefault();
        }
        #endregion

        internal UnbalancedLoadCalculator(IEnumerable<PhaseDistribution> distributions)
        {
            this._phaseConfigurations = GetInverterConfigurations( distributions );
            this._unbalancedConfigurations = GetUnbalancedConfigurations(this._phaseConfigurations);
            // Max runs over exactly three sums, so it never sees an empty sequence; with no
            // unbalanced inverters the result is 0.
            MaximumUnbalancedLoad = CalculatePhasePowers(this._unbalancedConfigurations)
                .Max();
        }

        /// <summary>
        /// Return the mapping between inverters and phases.
        /// </summary>
        /// <param name="distributions">Distributions to use for the mapping</param>
        /// <returns></returns>
        private IEnumerable<InverterConfiguration> GetInverterConfigurations(IEnumerable<PhaseDistribution> distributions)
        {
            List<InverterConfiguration> retVal = new List<InverterConfiguration>();

            foreach (var distribution in distributions)
            {
                var subinstallationMap = GetInverterConfigurations(distribution);

                retVal.AddRange(subinstallationMap);
            }

            return retVal;
        }

        /// <summary>
        /// Return the mapping between inverters and phases on a subinstallation.
        /// </summary>
        /// <param name="distribution"></param>
        /// <returns></returns>
        private IEnumerable<InverterConfiguration> GetInverterConfigurations(PhaseDistribution distribution)
        {
            var retVal = new List<InverterConfiguration>();
            // Phases are always indexed 0, 1 and 2, so InvertersOnPhase is read at those three
            // indexes.
            foreach (var phaseIndex in Enumerable.Range(0, 3))
            {
                var inverterConfigurationsForPhase = GetInverterConfigurations(distribution, phaseIndex);

                retVal.AddRange(inverterConfigurationsForPhase);
            }

            return retVal;
        }

        private IEnumerable<InverterConfiguration> GetInverterConfigurations(PhaseDistribution distribution, int phaseIndex)
        {
            var retVal = new List<InverterConfiguration>();

            // Adds as many identical entries as there are inverters on this phase; a count of zero
            // or less adds none.
            for (int i = 0; i < distribution.InvertersOnPhase[phaseIndex]; i++)
            {
                var inverterConfiguration = this.GetInverterConfiguration(distribution);
                inverterConfiguration.Phase = phaseIndex;
                retVal.Add(inverterConfiguration);
            }

            return retVal;
        }

        private InverterConfiguration GetInverterConfiguration(PhaseDistribution distribution)
        {
            return new InverterConfiguration
            {
                Type = distribution.InverterType,
                Subinstallation = distribution.Subinstallation
            };
        }

        /// <summary>
        /// Identifies the inverter types that are imbalanced.
        /// </summary>
        /// <param name="configurations"></param>
        /// <returns></returns>
        private IEnumerable<InverterConfiguration> GetUnbalancedConfigurations(IEnumerable<InverterConfiguration> configurations)
        {
            // Inverters that are not balancer compatible and do not have PhasesCount 3 are
            // unbalanced outright; non-compatible inverters with PhasesCount 3 are never counted.
            var retVal = configurations
                            .Where( x => !x.Type.IsPowerBalancerCompatible)
                                .Where( x => x.Type.PhasesCount != 3)
                                    .ToList();

            // Balancer-compatible inverters per phase, each list sorted by descending PInvACnom so
            // its last item is the weakest.
            var possibleInverterCountPerPhase = new[]
            {
                GetBalanceableConfigurations( configurations, 0 ),
                GetBalanceableConfigurations( configurations, 1 ),
                GetBalanceableConfigurations( configurations, 2 ),
            };

            var inverters = this.GetMajority<InverterConfiguration>(possibleInverterCountPerPhase);

            // Moves the weakest inverter from the phase with the most compatible inverters into
            // the result until all phases hold equal counts. Each pass shrinks one list by one, so
            // the loop ends. Example: counts 2, 2, 1 lose one from phase 0, then one from phase 1.
            // That leaves 1, 1, 1 and two unbalanced entries.
            while (inverters != null)
            {
                var lastInverter = inverters.Last();
                retVal.Add(lastInverter);
                // Remove changes the list held in possibleInverterCountPerPhase, which the next
                // GetMajority call reads again.
                inverters.Remove(lastInverter);
                inverters = this.GetMajority<InverterConfiguration>(possibleInverterCountPerPhase);
            }

            return retVal.OrderByDescending(x => x.Type.PInvACnom);
        }

        private IList<InverterConfiguration> GetBalanceableConfigurations(IEnumerable<InverterConfiguration> configurations, int phaseIndex)
        {
            return configurations.Where(x => x.Phase == phaseIndex && x.Type.IsPowerBalancerCompatible)
                        .OrderByDescending(x => x.Type.PInvACnom)
                        .ToList();
        }

        /// <summary>
        /// Returns the first list with the highest count, or null when all counts are equal,
        /// including when all are empty.
        /// </summary>
        private IList<T> GetMajority<T>( IEnumerable<IList<T>> lists )
        {
            var max = lists.Select(x => x.Count)
              .Max();

            // Ties among the largest lists go to the earliest one, that is the lowest phase index.
            if (lists.Any(x => x.Count < max))
                return lists.First(x => x.Count == max);

            return null;
        }

        /// <summary>
        /// Calculate the total P_Nom per phase.
        /// </summary>
        /// <param name="configurations">List of inverter configurations</param>
        /// <returns>Array with 3 values. Each value holds the sum of P_Nom per phase of all inverter types together</returns>
        private double[] CalculatePhasePowers(IEnumerable<InverterConfiguration> configurations)
        {
            var retVal = new double[3];

            foreach (var i in Enumerable.Range(0, 3))
            {
                // Example: unbalanced inverters of 5 and 3 on phase 0 and 4 on phase 1 give 8, 4
                // and 0, and the constructor takes 8.
                retVal[i] = configurations.Where(x => x.Phase == i)
                                          .Sum(x => x.Type.PInvACnom);
            }

            return retVal;
        }
    }
}
