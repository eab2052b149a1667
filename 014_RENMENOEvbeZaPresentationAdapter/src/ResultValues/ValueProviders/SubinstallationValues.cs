/*
 * Supplies the result values of one subinstallation by mapping each ValueProvider result slot to
 * the matching measured value container of the subinstallation presentation adapter given at
 * construction.
 */
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues.ValueProviders
{
	internal class SubinstallationValues : ValueProvider
	{
		/// <summary>
		/// Read on every property access, so each value reflects the adapter's current container
		/// rather than a snapshot.
		/// </summary>
		private SubinstallationPresentationAdapter _subinstallation;

        protected override IValueContainer ACNominalPower
		{
			get { return _subinstallation.PAcNomMeasuredValue; }
		}
        protected override IValueContainer ACEffectivePower
		{
			get { return _subinstallation.PSystemACMeasuredValue; }
		}
        protected override IValueContainer CableLosses
		{
			// Cable losses are the relative power loss taken from the CableLossesFromYield object,
			// so that object must be non-null when this is read.
			get { return _subinstallation.CableLossesFromYield.PowerLossRelativeMeasuredValue; }
		}
        protected override IValueContainer ConsumptionRatio
		{
			// Consumption ratio and self consumption have no source here and return null; power
			// factor, by contrast, is provided, unlike in SubprojectValues.
			get { return null; }
		}
        protected override IValueContainer EffectivePowerRatio
        {
            get { return _subinstallation.EffectivePowerRatioMeasuredValue; }
		}
        protected override IValueContainer EnergyUsability
		{
			get { return _subinstallation.EnergyUsabilityMeasuredValue; }
		}
        protected override IValueContainer GeneratorPeak
		{
			get { return _subinstallation.PGenMeasuredValue; }
		}
        protected override IValueContainer ImbalanceLoad
		{
			get { return _subinstallation.ImbalanceLoadMeasuredValue; }
		}
        protected override IValueContainer InvEffectiveness
		{
			get { return _subinstallation.InvEffectivenessMeasuredValue; }
		}
        protected override IValueContainer InverterCount
		{
			get { return _subinstallation.InverterCountMeasuredValue; }
		}
        protected override IValueContainer ModuleCount
		{
			get { return _subinstallation.ModulesTotalConnectedMeasuredValue; }
		}
        protected override IValueContainer PerformanceRatio
		{
			get { return _subinstallation.PerformanceRatioMeasuredValue; }
		}
        protected override IValueContainer PowerFactor
		{
			get { return _subinstallation.PowerFactorMeasuredValue; }
		}
        protected override IValueContainer SelfConsumption
		{
			get { return null; }
		}
        protected override IValueContainer SpecEnergyYield
		{
			get { return _subinstallation.SpecEnergyYieldMeasuredValue; }
		}
        protected override IValueContainer YearlyEnergyYield
		{
			get { return _subinstallation.YearlyEnergyYieldMeasuredValue; }
		}

		/// <summary>
		/// The adapter is stored as given; properties that dereference it need it to be non-null
		/// when read, while the two null-returning ones do not.
		/// </summary>
		public SubinstallationValues(SubinstallationPresentationAdapter subinstallation)
		{
			_subinstallation = subinstallation;
		}
	}
}
