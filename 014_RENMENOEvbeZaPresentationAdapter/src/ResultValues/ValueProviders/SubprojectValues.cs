/*
 * Supplies the result values of a whole subproject by mapping ValueProvider result slots to the
 * measured value containers of the subproject presentation adapter given at construction. It
 * mirrors SubinstallationValues except for the AC power sources and the power factor.
 */
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;

namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues.ValueProviders
{
	internal class SubprojectValues : ValueProvider
	{
		private SubprojectPresentationAdapter _subproject;

		/// <summary>
		/// AC nominal and effective power use the subproject's NominalACPower and EffectiveACPower
		/// containers rather than the PAcNom and PSystemAC names used for subinstallations.
		/// </summary>
		protected override IValueContainer ACNominalPower
		{
			get { return _subproject.NominalACPowerMeasuredValue; }
		}
        protected override IValueContainer ACEffectivePower
		{
			get { return _subproject.EffectiveACPowerMeasuredValue; }
		}
        protected override IValueContainer CableLosses
		{
			// Dereferences CableLossesFromYield, which must be non-null when read.
			get { return _subproject.CableLossesFromYield.PowerLossRelativeMeasuredValue; }
		}
        protected override IValueContainer ConsumptionRatio
		{
			get { return null; }
		}
        protected override IValueContainer EffectivePowerRatio
        {
            get { return _subproject.EffectivePowerRatioMeasuredValue; }
		}
        protected override IValueContainer EnergyUsability
		{
			get { return _subproject.EnergyUsabilityMeasuredValue; }
		}
        protected override IValueContainer GeneratorPeak
		{
			get { return _subproject.PGenMeasuredValue; }
		}
        protected override IValueContainer ImbalanceLoad
		{
			get { return _subproject.ImbalanceLoadMeasuredValue; }
		}
        protected override IValueContainer InvEffectiveness
		{
			get { return _subproject.InvEffectivenessMeasuredValue; }
		}
        protected override IValueContainer InverterCount
		{
			get { return _subproject.InverterCountMeasuredValue; }
		}
        protected override IValueContainer ModuleCount
		{
			get { return _subproject.ModulesTotalConnectedMeasuredValue; }
		}
        protected override IValueContainer PerformanceRatio
		{
			get { return _subproject.PerformanceRatioMeasuredValue; }
		}
        /// <summary>
        /// Power factor, consumption ratio and self consumption all return null at subproject
        /// level, so consumers must handle null containers for these three slots.
        /// </summary>
        protected override IValueContainer PowerFactor
		{
			get { return null; }
		}
        protected override IValueContainer SelfConsumption
		{
			get { return null; }
		}
        protected override IValueContainer SpecEnergyYield
		{
			get { return _subproject.SpecEnergyYieldMeasuredValue; }
		}
        protected override IValueContainer YearlyEnergyYield
		{
			get { return _subproject.YearlyEnergyYieldMeasuredValue; }
		}

		/// <summary>
		/// Stored as given and read by each getter when called, so values track the adapter's
		/// current containers.
		/// </summary>
		public SubprojectValues(SubprojectPresentationAdapter subproject)
		{
			_subproject = subproject;
		}
	}
}
