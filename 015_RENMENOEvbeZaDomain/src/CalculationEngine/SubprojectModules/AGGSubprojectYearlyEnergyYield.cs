using System;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
	/// <summary>
	/// Describes the calculation of the <c>AGGSubprojectYearlyEnergyYield</c> operator method
	/// </summary>
	public class AGGSubprojectYearlyEnergyYield : AbstractSubprojectModule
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
		public AGGSubprojectYearlyEnergyYield(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(subproject, resources, repository)
		{
			// Register corresponding invalidation rules
			Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);
			// Changes to any subinstallation's yield inside this subproject trigger a
			// recalculation, as does a change to the subinstallation list.
			Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x => x.YearlyEnergyYield);
		}
		/// <summary>
		/// Computes the result set independently of the current result availability.
		/// </summary>
		public override void CalculateResultSet()
		{
			// Missing yields are skipped. For example, yields of 1200, null and 800 give 2000, so
			// the total can undercount while some parts are still incomplete.
			result = Subproject.Subinstallations.Where(x => x.YearlyEnergyYield.HasValue).Sum(x => x.YearlyEnergyYield.Value);
		}
		
		/// <summary>
		/// Checks the availability of all properties required to calculate a new result set.
		/// </summary>
		/// <returns>This calculation only requires: <c>Subinstallations</c> <br/>- <c>true</c> if the calculation can be performed.</returns>
		public override Boolean IsSourceSetValid()
		{
			// At least one known yield is required. Without one, the subproject yield stays null
			// instead of becoming 0.
			return Subproject.Subinstallations.Where(x => x.YearlyEnergyYield.HasValue).Count() > 0;
		}
		protected override bool RequiresCalculationInternal()
		{
			// The calculation runs only while the subproject yield is unset.
			return Subproject.YearlyEnergyYield.HasValue == false;
		}
		
		protected override void ApplyResultInternal()
		{
			ChangeEmitter.Add(Subproject, x => x.YearlyEnergyYield, result);
			ChangeEmitter.Flush();
		}

		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(Subproject, x => x.YearlyEnergyYield);
			ChangeEmitter.Flush();
		}
	}
}
