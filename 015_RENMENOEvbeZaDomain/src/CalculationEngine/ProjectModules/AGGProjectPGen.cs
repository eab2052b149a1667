using System;
using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
	/// <summary>
	/// This sums subproject PGen values into the project's connected peak power.
	/// </summary>
	public class AGGProjectPGen : AbstractProjectModule
	{
		/// <summary>
		/// Temporary property for the calculated result
		/// </summary>
		private double result = 0;

		/// <summary>
		/// Constructor. Creates the module instance for a certain target.
		/// </summary>
		/// <param name="project">Reference to the target project (simulation or measurement) this instance operates for. Not null.</param>
		/// <param name="resources">Reference to the calculation resource provider, not null.</param>
		/// <param name="repository">Reference to the managed entity repository associated with the project context of this module, not null</param>
		public AGGProjectPGen(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(project, resources, repository)
		{
			// Register corresponding invalidation rules
			Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
			// A change to any subproject's PGen, or to the subproject list, invalidates the
			// project total.
			Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.PGen);
		}
				
		/// <summary>
		/// Computes the result set independently of the current result availability.
		/// </summary>
		public override void CalculateResultSet()
		{
			// Subprojects without a PGen are skipped. For example, 30, null and 12.5 give 42.5.
			result = Subprojects.Where(x => x.PGen.HasValue).Sum(x => x.PGen.Value);
		}
		
		/// <summary>
		/// Checks the availability of all properties required to calculate a new result set.
		/// </summary>
		/// <returns>This calculation only requires: <c>Subprojects</c> <br/>- <c>true</c> if the calculation can be performed.</returns>
		public override Boolean IsSourceSetValid()
		{
			// At least one subproject must have a PGen. Otherwise the connected peak power stays
			// null instead of becoming 0.
			return Subprojects.Where(x => x.PGen.HasValue).Count() > 0;
		}
		
		protected override bool RequiresCalculationInternal()
		{
			return Project.ConnectedPeakPower.HasValue == false;
		}
		
		protected override void ApplyResultInternal()
		{
			// This writes with Emit instead of queuing with Add and Flush as the other modules do.
			ChangeEmitter.Emit(Project, x => x.ConnectedPeakPower, result);
		}
		
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.EmitNull(Project, x => x.ConnectedPeakPower);
		}
	}
}
