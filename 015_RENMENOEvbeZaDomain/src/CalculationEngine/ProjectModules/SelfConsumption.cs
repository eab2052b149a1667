namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
	using RENMENO.EvbeZa.Domain.Calculation;
	using RENMENO.EvbeZa.Domain.CalculationValues;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.Domain.ProjectManager;
	using RENMENO.EvbeZa.Domain.ManagedEntities;

	/// <summary>
	/// Calculates self consumption.</summary>
	public class SelfConsumption : AbstractProjectModule
	{
		private ConsumptionCalculationResults result;

		/// <summary>
		/// Initializes a new instance of the <see cref="SelfConsumption"/> class.</summary>
		/// <param name="project">The project.</param>
		/// <param name="resources">Calculation resources.</param>
		/// <param name="repository">ManagedEntity repository.</param>
		public SelfConsumption(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(project, resources, repository)
		{
			// define all trigger rules
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.LoadProfile);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.EnergyConsumption);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.TotalTimestepSimulationResults);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.YearlyEnergyYield);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.CalculateResultSet"/>.</para></summary>
		public override void CalculateResultSet()
		{
			// 525600 is the number of minutes in a 365-day year, so 8760 results give 60 per step
			// and 35040 give 15. A length of zero throws, and one that does not divide evenly is
			// cut down by integer division.
			int timestepsPerYear = 525600 / this.Project.TotalTimestepSimulationResults.Length;
			this.result = TimeStepSimulationCalculations.CalcConsumptionRatio(
				this.Project.TotalTimestepSimulationResults,
				timestepsPerYear,
				this.Project.ConsumptionData.PeakPower,
				this.Project.ConsumptionData.Resolution,
				this.Project.LoadProfile,
				this.Project.YearlyEnergyYield.Value,
				this.Project.EnergyConsumption);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.IsSourceSetValid"/>.</para></summary>
		public override bool IsSourceSetValid()
		{
			// EnergyConsumption is passed on but not checked here, so it may reach the calculation
			// as null.
			return this.Project.LoadProfile != null
				&& this.Project.ConsumptionData != null
				&& this.Project.TotalTimestepSimulationResults != null
				&& this.Project.YearlyEnergyYield.HasValue;
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="FormulaBase.RequiresCalculationInternal"/>.</para></summary>
		protected override bool RequiresCalculationInternal()
		{
			// Only three of the six outputs are checked, so missing grid-consumption or feed-in
			// ratio values alone do not force a recalculation.
			return !(this.Project.NetworkSupply.HasValue && this.Project.SelfConsumption.HasValue && this.Project.ConsumptionRatio.HasValue);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.ApplyResultInternal"/>.</para></summary>
		protected override void ApplyResultInternal()
		{
			// Feed-in to the grid is stored under the NetworkSupply property names.
			ChangeEmitter.Add(this.Project, x => x.NetworkSupply, this.result.FeedInToGridAbs);
			ChangeEmitter.Add(this.Project, x => x.SelfConsumption, this.result.SelfConsumptionAbs);
			ChangeEmitter.Add(this.Project, x => x.ConsumptionRatio, this.result.SelfConsumptionRatio);
			ChangeEmitter.Add(this.Project, x => x.NetworkSupplyRatio, this.result.FeedInToGridRatio);
			ChangeEmitter.Add(this.Project, x => x.GridConsumption, this.result.GridConsumptionAbs);
			ChangeEmitter.Add(this.Project, x => x.GridConsumptionRatio, this.result.GridConsumptionRatio);

			ChangeEmitter.Flush();
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.InvalidateResultSetInternal"/>.</para></summary>
		protected override void InvalidateResultSetInternal()
		{
			// All six outputs are cleared together, so the ratios never stay behind without their
			// absolute values.
			ChangeEmitter.AddSetNull(this.Project, x => x.NetworkSupply);
			ChangeEmitter.AddSetNull(this.Project, x => x.SelfConsumption);
			ChangeEmitter.AddSetNull(this.Project, x => x.ConsumptionRatio);
			ChangeEmitter.AddSetNull(this.Project, x => x.NetworkSupplyRatio);
			ChangeEmitter.AddSetNull(this.Project, x => x.GridConsumption);
			ChangeEmitter.AddSetNull(this.Project, x => x.GridConsumptionRatio);

			ChangeEmitter.Flush();
		}
	}
}
