using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
	// Aggregates the InvEffectiveness of all subprojects within the project.
	public class AGGProjectInvEffectiveness : AbstractProjectModule
	{
		/// <summary>
		/// Holds the mean between CalculateResultSet and ApplyResultInternal.
		/// </summary>
		private double result;

		/// <summary>
		/// Initializes a new instance of the <see cref="AGGProjectInvEffectiveness"/> class.
		/// </summary>
		/// <param name="project">The project.</param>
		/// <param name="resources">The resources.</param>
		/// <param name="repository">The repository.</param>
		public AGGProjectInvEffectiveness(Project project, 
			ICalculationResourceProvider resources, IManagedEntityRepository repository) : 
			base(project, resources, repository)
		{
			// fields that affect the base value used to calculate the result (DependsOn)
			Invalidate.WhenTargetObject(Project).
				ChangesItsProperty(x=>x.Subprojects);
			// A change of any subproject's value inside this project must clear the aggregated
			// mean.
			Invalidate.WhenAnyObjectOfType<Subproject>().
				ThatIsPartOf(Project).
				ChangesItsProperty(x => x.InvEffectiveness);
		}

		#region AbstractProjectModule Members

		/// <summary>
		/// Performs the calculations.
		/// </summary>
		public override void CalculateResultSet()
		{
			// Subprojects without a value are left out of both the sum and the count.
			var subPros = Subprojects.Where(x => x.InvEffectiveness.HasValue);
			var sumInvEff = subPros.Sum(x => x.InvEffectiveness.Value);

			// Unweighted mean. Values 0.96 and 0.98 with one empty subproject give 1.94 / 2 =
			// 0.97. Needs at least one subproject with a value, which IsSourceSetValid ensures.
			result = sumInvEff / subPros.Count();
		}

		/// <summary>
		/// Determines whether [the source set to calculate the result from is valid]
		/// (from which the result can be calculated).
		/// </summary>
		/// <returns>
		///   <c>true</c> if [the source set is valid]; otherwise, <c>false</c>.
		/// </returns>
		public override bool IsSourceSetValid()
		{
			// With no valued subproject the mean would divide by zero, so none is calculated.
			var stats = Subprojects.Where(x => x.InvEffectiveness.HasValue);
			return stats.Count() > 0;
		}

		/// <summary>
		/// Determines whether this module requires calculation.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this module requires calculation; otherwise, <c>false</c>.
		/// </returns>
		protected override bool RequiresCalculationInternal()
		{
			// An existing value is kept until invalidation resets it to null.
			return !Project.InvEffectiveness.HasValue;
		}

		/// <summary>
		/// Applies the results to the model.
		/// </summary>
		protected override void ApplyResultInternal()
		{
			// Emit writes the value at once, with no separate Flush as in the other modules.
			ChangeEmitter.Emit(Project, x => x.InvEffectiveness, result);
		}

		/// <summary>
		/// Invalidates the result set.
		/// </summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.EmitNull(Project, x => x.InvEffectiveness);
		}

		#endregion
	}
}
