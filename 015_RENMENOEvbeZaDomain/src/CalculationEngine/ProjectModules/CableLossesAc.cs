using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.Calculation;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
	/// <summary>
	/// Describes the calculation of the <c>CableLossesAc</c> operator method
	/// </summary>
	public class CableLossesAc : AbstractProjectModule
	{
		/// <summary>
		/// Temporary property for the calculated result
		/// </summary>
		private CableCalculationData result;

		/// <summary>
		/// Constructor. Creates the module instance for a certain target.
		/// </summary>
		/// <param name="project">Reference to the target project (simulation or measurement) this instance operates for. Not null.</param>
		/// <param name="resources">Reference to the calculation resource provider, not null.</param>
		/// <param name="repository">Reference to the managed entity repository associated with the project context of this module, not null</param>
		public CableLossesAc(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(project, resources, repository)
		{
			// Register corresponding invalidation rules
			Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.SupportsCableLossesAc);
			// Any property change on either AC cable section invalidates the total, because the
			// combined result depends on both sections.
			Invalidate.WhenTargetObject(Project.CableLossesAc1).ChangesAnyProperty();
			Invalidate.WhenTargetObject(Project.CableLossesAc2).ChangesAnyProperty();
		}
				
		/// <summary>
		/// Computes the result set independently of the current result availability.
		/// </summary>
		public override void CalculateResultSet()
		{
			// Call regular operator which is be provided by the calculation library
			result = CableCalculations.CalculateTotalACResult(Project.CableLossesAc1.AsCalculationData(), Project.CableLossesAc2.AsCalculationData());
		}
		
		/// <summary>
		/// Checks the availability of all properties required to calculate a new result set.
		/// </summary>
		/// <returns>This calculation only requires: <c>CableLossesAc[1|2].all</c> <br/>- <c>true</c> if the calculation can be performed.</returns>
		public override Boolean IsSourceSetValid()
		{
			// Only one of the two sections has to be complete. The calculation library receives
			// both sections as calculation data, so an incomplete section is still passed in.
			return Project.CableLossesAc1.AllValuesValidForAggregation() || Project.CableLossesAc2.AllValuesValidForAggregation();
		}
		
		/// <summary>
		/// A result is needed only while the aggregated AC loss values are not all valid. Once they
		/// are valid, the stored result stands until an invalidation rule clears it.
		/// </summary>
		protected override bool RequiresCalculationInternal()
		{
			return Project.CableLossesAc.AllValuesValidForAggregation() == false;
		}
		
		protected override void ApplyResultInternal()
		{
			// All four outputs are queued first and written with a single flush, so observers see
			// them change together.
			ChangeEmitter.Add(Project.CableLossesAc, x => x.PowerLossAbsolute, result.TotalPowerLoss);
			ChangeEmitter.Add(Project.CableLossesAc, x => x.PowerLossRelative, result.RelativePowerLoss);
			ChangeEmitter.Add(Project.CableLossesAc, x => x.PowerOnCable, result.ReferencePower);
			ChangeEmitter.Add(Project.CableLossesAc, x => x.PowerLossState, result.PowerLossCheck);
			ChangeEmitter.Flush();
		}
		
		/// <summary>
		/// The numeric outputs are reset to null and the check state to indifferent rather than
		/// null, so the state field always holds a defined value.
		/// </summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(Project.CableLossesAc, x => x.PowerLossAbsolute);
			ChangeEmitter.AddSetNull(Project.CableLossesAc, x => x.PowerLossRelative);
			ChangeEmitter.AddSetNull(Project.CableLossesAc, x => x.PowerOnCable);
			ChangeEmitter.Add(Project.CableLossesAc, x => x.PowerLossState, Check.CHECK_INDIFFERENT);
			ChangeEmitter.Flush();
		}
	}
}
