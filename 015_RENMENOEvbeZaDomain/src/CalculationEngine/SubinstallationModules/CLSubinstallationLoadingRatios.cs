namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using RENMENO.EvbeZa.Domain.Calculation;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    /// <summary>
    /// Module representing the calculation that provides loading ratios
    /// for the MPP trackers of a Subinstallation.
    /// </summary>
    public class CLSubinstallationLoadingRatios : AbstractSubinstallationModule
    {
        /// <summary>
        /// Result set mapping MPP trackers and their loading ratio.
        /// </summary>
        private IList<Tuple<MPPTracker, double>> result;

        /// <summary>
        /// Initializes a new instance of the <see cref="CLSubinstallationLoadingRatios"/> class.
        /// </summary>
        /// <param name="subinstallation">
        /// The subinstallation.
        /// </param>
        /// <param name="resources">
        /// The resources.
        /// </param>
        public CLSubinstallationLoadingRatios(Subinstallation subinstallation, ICalculationResourceProvider resources, RENMENO.EvbeZa.Domain.ManagedEntities.IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            this.result = new List<Tuple<MPPTracker, double>>();

            // Registered twice for MPPTrackers, once above line 162 and once below it.
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.PGen);
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
            // Only trackers belonging to this subinstallation trigger invalidation when their
            // PGenPerInverter changes.
            this.Invalidate.WhenAnyObjectOfType<MPPTracker>().ThatIsPartOf(this.Subinstallation).ChangesItsProperty(x => x.PGenPerInverter);
        }

        /// <summary>
        /// Calculates the result set.
        /// </summary>
        public override void CalculateResultSet()
        {
            // The total covers only trackers with PGenPerInverter set, so the shares of those
            // trackers are relative to each other. For example, 30 and 10 give a total of 40, and
            // ratios are computed from 30/40 and 10/40.
            var totalGenPower = this.Subinstallation.MPPTrackers.Where(x => x.PGenPerInverter != null).Sum(x => x.PGenPerInverter.Value);
            // Trackers without PGenPerInverter get no entry and their InvPowerRatio is left as it
            // is.
            this.result = this.Subinstallation.MPPTrackers
                .Where(x => x.PGenPerInverter != null)
                .Select(x => Tuple.Create(x, SubgeneratorCalculations.CalculateLoadingRatio(x.PGenPerInverter.Value, totalGenPower)))
                .ToList();
        }

        /// <summary>
        /// Determines whether the calculation source parameters are sufficient to calculate result set or remained are empty.
        /// </summary>
        /// <returns>
        /// True if calculation parameters are set correctly, otherwise false.
        /// </returns>
        public override bool IsSourceSetValid()
        {
            // At least one tracker must have PGenPerInverter, so the total in CalculateResultSet
            // is never taken over an empty set. PGen is required even though the calculation does
            // not read it.
            return this.Subinstallation.PGen.HasValue
                && this.Subinstallation.MPPTrackers.Count(x => x.PGenPerInverter.HasValue) > 0;
        }

        /// <summary>
        /// Determines whether the result set require to be recalculated.
        /// </summary>
        /// <returns>
        /// True if results require to be recalculated, otherwise false.
        /// </returns>
        protected override bool RequiresCalculationInternal()
        {
            // Recalculation is needed if any tracker with generator power still lacks a ratio.
            return this.Subinstallation.MPPTrackers.Where(x => x.PGenPerInverter.HasValue).Any(x => !x.InvPowerRatio.HasValue);
        }

        /// <summary>
        /// Applies calculated result set to entities for making changes.
        /// </summary>
        protected override void ApplyResultInternal()
        {
            foreach (var entry in this.result)
            {
                this.ChangeEmitter.Add(entry.Item1, x => x.InvPowerRatio, entry.Item2);
            }

            // All ratios are emitted together in a single flush. The list is then cleared, so
            // applying a second time without recalculating emits nothing.
            this.ChangeEmitter.Flush();
            this.result.Clear();
        }

        /// <summary>
        /// Sets result entity parameters to invalid value.
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            // Only trackers with a connected subgenerator are nulled, which can differ from the
            // set that received ratios (those with PGenPerInverter).
            var mpptracker = this.Subinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null);
            foreach (var mppt in mpptracker)
            {
                this.ChangeEmitter.AddSetNull(mppt, x => x.InvPowerRatio);
            }

            this.ChangeEmitter.Flush();
        }
    }
}
