namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubgeneratorModules
{
	using RENMENO.EvbeZa.Domain.Calculation;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.Domain.ProjectManager;
	using RENMENO.EvbeZa.Domain.ManagedEntities;

	/// <summary>
	/// Handles the range of allowed string counts of a <see cref="Subgenerator"/>.</summary>
	public class CLSubgeneratorStringRange : AbstractSubgeneratorModule
	{
		/// <summary>
		/// Holds only the maximum string count; the minimum is always written as 1.
		/// </summary>
		private int result;

		/// <summary>
		/// Initializes a new instance of the <see cref="CLSubgeneratorStringRange"/> class.</summary>
		/// <param name="subgenerator">The subgenerator.</param>
		/// <param name="resources">Calculation resources.</param>
		/// <param name="repository">ManagedEntity repository.</param>
		public CLSubgeneratorStringRange(Subgenerator subgenerator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(subgenerator, resources, repository)
		{
		    Invalidate.WhenTargetObject<Generator>(Generator).ChangesItsProperty(x => x.PvModule);
		    // Matched through a lambda so that the check follows whichever subinstallation is
		    // connected at the time of the change.
		    Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsEqualTo(() => ConnectedSubinstallation).ChangesItsProperty(x => x.Inverter);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.CalculateResultSet"/>.</para></summary>
		public override void CalculateResultSet()
		{
			// The tracker index is passed on, so the result depends on which input of the inverter
			// the subgenerator is wired to.
			this.result = (int)SubgeneratorCalculations.CalculateStringsCount(
				this.ConnectedInverter, 
				this.ConnectedMppTracker.Index, 
				this.Generator.PvModule);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.IsSourceSetValid"/>.</para></summary>
		public override bool IsSourceSetValid()
		{
			// The tracker, its inverter and the module must be there.
			return this.ConnectedMppTracker != null
				&& this.ConnectedInverter != null
				&& this.Generator.PvModule != null;
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="FormulaBase.RequiresCalculationInternal"/>.</para></summary>
		protected override bool RequiresCalculationInternal()
		{
			return !(this.Subgenerator.MinAllowedStrings.HasValue && this.Subgenerator.MaxAllowedStrings.HasValue);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.ApplyResultInternal"/>.</para></summary>
		protected override void ApplyResultInternal()
		{
			// The lower limit is always 1, whatever the inverter or module.
			ChangeEmitter.Add(this.Subgenerator, x => x.MinAllowedStrings, 1);
			ChangeEmitter.Add(this.Subgenerator, x => x.MaxAllowedStrings, this.result);

			ChangeEmitter.Flush();
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.InvalidateResultSetInternal"/>.</para></summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(this.Subgenerator, x => x.MinAllowedStrings);
			ChangeEmitter.AddSetNull(this.Subgenerator, x => x.MaxAllowedStrings);

			ChangeEmitter.Flush();
		}
	}
}
