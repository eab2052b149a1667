using System;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
	/// <summary>
	/// Describes the calculation of the <c>CLSubprojectPGen</c> operator method
	/// </summary>
	public class CLSubprojectPGen : AbstractSubprojectModule
	{
		/// <summary>
		/// Temporary property for the calculated result
		/// </summary>
		private double result = 0;

		/// <summary>
		/// Constructor. Creates the module instance for a certain subproject.
		/// </summary>
		/// <param name="subproject">Reference to the subproject this instance operates for. Not null.</param>
		/// <param name="resources">Reference to the calculation resource provider, not null.</param>
		/// <param name="repository">Reference to the managed entity repository associated with the project context of this module, not null</param>
		public CLSubprojectPGen(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(subproject, resources, repository)
		{
			// Register corresponding invalidation rules
			Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);
			// Changes to any subinstallation's PGen inside this subproject trigger a
			// recalculation, as does a change to the subinstallation list itself.
			Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x => x.PGen);
		}
		
		/// <summary>
		/// Computes the result set independently of the current result availability.
		/// </summary>
		public override void CalculateResultSet()
		{
			// Subinstallations without a PGen are skipped instead of blocking the sum. For
			// example, PGen values of 10, null and 5 give 15.
			result = Subproject.Subinstallations.Where(x => x.PGen.HasValue).Sum(x => x.PGen.Value);
		}
		
		/// <summary>
		/// Checks the availability of all properties required to calculate a new result set.
		/// </summary>
		/// <returns>This calculation only requires: <c>Subinstallations</c> <br/>- <c>true</c> if the calculation can be performed.</returns>
		public override Boolean IsSourceSetValid()
		{
			// At least one known PGen is required, so an empty list or all-null values leaves the
			// result null rather than writing 0.
			return Subproject.Subinstallations.Where(x => x.PGen.HasValue).Count() > 0;
		}
		
		protected override bool RequiresCalculationInternal()
		{
			// The calculation runs only while the subproject PGen is unset. Invalidation resets it
			// to null to force a new calculation.
			return Subproject.PGen.HasValue == false;
		}

		protected override void ApplyResultInternal()
		{
			ChangeEmitter.Add(Subproject, x => x.PGen, result);
			ChangeEmitter.Flush();
		}
		
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(Subproject, x => x.PGen);
			ChangeEmitter.Flush();
		}
	}
}
