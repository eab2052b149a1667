/*
 * Builds a QYPGenerator for a generator from its MPP calculation values, the project's surrounding
 * temperature and its PV module, computes its Pmpp and stores it on Generator.Qyp. A change to any
 * of those sources clears Qyp, which makes RequiresCalculationInternal report that a new object
 * must be built.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{	
	using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
	using RENMENO.EvbeZa.Domain.CalculationValues;
	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.Domain.ProjectManager;
	using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
	using RENMENO.EvbeZa.Domain.QuickYieldPrognosis;
	using RENMENO.EvbeZa.Domain.Utilities;

	public class QYPPrerequisites : AbstractGeneratorModule
	{
		/// <summary>
		/// Holds the object built by CalculateResultSet until ApplyResultInternal writes it to the
		/// generator.
		/// </summary>
		private QYPGenerator result;

		public QYPPrerequisites(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository) : base(generator, resources, repository)
		{
			// Subscribe to changes in source properties.
			Invalidate.WhenTargetObject(this.Project)
				.ChangesItsProperty(x => x.LocationWeatherData);

			Invalidate.WhenTargetObject(this.Generator.MPPCalculationValues)
				.ChangesItsProperty(x => x.UMPPdt);

			Invalidate.WhenTargetObject(this.Generator.MPPCalculationValues)
				.ChangesItsProperty(x => x.IMPPdt);

			Invalidate.WhenTargetObject(this.Generator.MPPCalculationValues)
				.ChangesItsProperty(x => x.U0dt);

			Invalidate.WhenTargetObject(this.Generator)
				.ChangesItsProperty(x => x.PvModule);
		}

		public override void CalculateResultSet()
		{			
			this.result = new QYPGenerator(
				this.Generator.MPPCalculationValues.UMPPdt,
				this.Generator.MPPCalculationValues.IMPPdt,
				this.Project.LocationWeatherData.TempSurrounding,
				this.Generator.MPPCalculationValues.U0dt,
				this.Generator.PvModule);

			// Pmpp is computed before ApplyResultInternal publishes the object, so the stored Qyp
			// already carries it.
			result.CalculatePmpp();
		}

		public override bool IsSourceSetValid()
		{
			// The weather data, the three MPP values and the PV module must all be present before
			// a calculation.
			return this.Project.LocationWeatherData != null &&
				this.Generator.MPPCalculationValues.UMPPdt != null &&
				this.Generator.MPPCalculationValues.IMPPdt != null &&
				this.Generator.MPPCalculationValues.U0dt != null &&
				this.Generator.PvModule != null;
		}

		protected override bool RequiresCalculationInternal()
		{
			// Qyp being null is the only signal that a calculation is due.
			return this.Generator.Qyp == null;
		}

		protected override void ApplyResultInternal()
		{
			this.ChangeEmitter.Add(this.Generator, x => x.Qyp, this.result);
			this.ChangeEmitter.Flush();
		}

		protected override void InvalidateResultSetInternal()
		{
			// Clearing Qyp is what brings RequiresCalculationInternal back to true.
			this.ChangeEmitter.AddSetNull(this.Generator, x => x.Qyp);
			this.ChangeEmitter.Flush();
		}
	}
}
