namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{
	using RENMENO.EvbeZa.Domain.Calculation;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.Domain.ProjectManager;
	using RENMENO.EvbeZa.Domain.ManagedEntities;

	/// <summary>
	/// Calculation module that calcualtes the cell temperatures for a <see cref="Generator" /> based on the
	/// global installation temperatures or the project temperatures.</summary>
	public class CLGeneratorCellTemps : AbstractGeneratorModule
	{
		/// <summary>
		/// Holds min, design and max cell temperature in that order, the order ApplyResultInternal
		/// reads them back in.
		/// </summary>
		private double[] result;

		/// <summary>
		/// Initializes a new instance of the <see cref="CLGeneratorCellTemps"/> class.</summary>
		/// <param name="generator">The observed subinstallation.</param>
		/// <param name="resources">Calculation resources.</param>
		/// <param name="repository">ManagedEntity repository..</param>
		public CLGeneratorCellTemps(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(generator, resources, repository)
		{
			// define all trigger rules
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.LocalMinimumTemperature);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.LocalDesignTemperature);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.LocalMaximumTemperature);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.CellMinimumTemperature);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.CellDesignTemperature);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.CellMaximumTemperature);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.UsesLocalTemperatures);
			Invalidate.WhenTargetObject<Generator>(Generator).ChangesItsProperty(x => x.Installation);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.CalculateResultSet"/>.</para></summary>
		public override void CalculateResultSet()
		{
			// The flag picks which temperature triple is used, so IsSourceSetValid checks only the
			// triple for the active mode.
			if (Project.UsesLocalTemperatures)
			{
				// Local ambient temperatures are turned into cell temperatures by way of the
				// installation type, which is why a change of Generator.Installation triggers a
				// recalculation.
				this.result = ProjectCalculations.CalcCellTemperature(
					Project.LocalMinimumTemperature.Value,
					Project.LocalDesignTemperature.Value,
					Project.LocalMaximumTemperature.Value,
					(int)Generator.Installation);
			}
			else
			{
				// Cell temperatures entered on the project are taken as they are, with no
				// conversion.
				this.result = new double[] 
				{
					Project.CellMinimumTemperature.Value,
					Project.CellDesignTemperature.Value,
					Project.CellMaximumTemperature.Value
				};
			}
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.IsSourceSetValid"/>.</para></summary>
		public override bool IsSourceSetValid()
		{
			// Only the temperatures of the active mode must be present; gaps in the inactive set
			// do not block calculation.
			return
				(this.Project.UsesLocalTemperatures && Project.LocalMinimumTemperature.HasValue && Project.LocalDesignTemperature.HasValue && Project.LocalMaximumTemperature.HasValue)
				|| (!this.Project.UsesLocalTemperatures && Project.CellMinimumTemperature.HasValue && Project.CellDesignTemperature.HasValue && Project.CellMaximumTemperature.HasValue);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="FormulaBase.RequiresCalculationInternal"/>.</para></summary>
		protected override bool RequiresCalculationInternal()
		{
			// A missing value on any one of the three outputs is enough to force a full
			// recalculation.
			return !(Generator.TempCellMin.HasValue && Generator.TempCellDesign.HasValue && Generator.TempCellMax.HasValue);
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.ApplyResultInternal"/>.</para></summary>
		protected override void ApplyResultInternal()
		{
			// Index 0 is min, 1 is design and 2 is max, matching the order in which both branches
			// of CalculateResultSet fill the array.
			ChangeEmitter.Emit(Generator, x => x.TempCellMin, this.result[0]);
			ChangeEmitter.Emit(Generator, x => x.TempCellDesign, this.result[1]);
			ChangeEmitter.Emit(Generator, x => x.TempCellMax, this.result[2]);
			
			ChangeEmitter.Flush();
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.InvalidateResultSetInternal"/>.</para></summary>
		protected override void InvalidateResultSetInternal()
		{
			// All three are cleared together, so a partial set of cell temperatures is never left
			// behind.
			ChangeEmitter.AddSetNull(Generator, x => x.TempCellMin);
			ChangeEmitter.AddSetNull(Generator, x => x.TempCellDesign);
			ChangeEmitter.AddSetNull(Generator, x => x.TempCellMax);

			ChangeEmitter.Flush();
		}
	}
}
