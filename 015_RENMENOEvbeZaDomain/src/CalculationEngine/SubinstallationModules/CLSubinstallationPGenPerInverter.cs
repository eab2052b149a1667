using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
	/// <summary>
	/// Sums up the generator power per inverter of all MPP trackers of the sub installation.
	/// </summary>
	public class CLSubinstallationPGenPerInverter : AbstractSubinstallationModule
	{
		/// <summary>
		/// Holds the sum between CalculateResultSet and ApplyResultInternal, so the result is
		/// applied only after a calculation has filled it.
		/// </summary>
		private double result;

		/// <summary>
		/// Initializes a new instance of the <see cref="CLSubinstallationPGenPerInverter"/> class.
		/// </summary>
		/// <param name="subinstallation">The sub installation that this module belongs to.</param>
		/// <param name="resources">The resources.</param>
		/// <param name="repository">The repository.</param>
		public CLSubinstallationPGenPerInverter(Subinstallation subinstallation, 
			ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(subinstallation, resources, repository)
		{
			// fields that affect the base value used to calculate the result (DependsOn)
			Invalidate.WhenTargetObject(Subinstallation).
				ChangesItsProperty(x => x.MPPTrackers);
			// Any tracker of this sub installation changing its own value must clear the sum, not
			// only a change to the tracker list.
			Invalidate.WhenAnyObjectOfType<MPPTracker>().
				ThatIsPartOf(Subinstallation).
				ChangesItsProperty(x => x.PGenPerInverter);
		}

		#region AbstractSubinstallationModule Members

		/// <summary>
		/// Performs the calculations.
		/// </summary>
		public override void CalculateResultSet()
		{
			// Trackers without a value are skipped rather than counted as zero. Trackers of 2.5,
			// null and 3.0 give 5.5.
			result = Subinstallation.MPPTrackers.Where(x => x.PGenPerInverter.HasValue).Sum(x => x.PGenPerInverter.Value);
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
			// At least one tracker must carry a value, so a sub installation whose trackers all
			// lack one gets no sum instead of a zero.
			return Subinstallation.MPPTrackers.Where(x => x.PGenPerInverter.HasValue).Count() > 0;
		}

		/// <summary>
		/// Determines whether this module requires calculation.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this module requires calculation; otherwise, <c>false</c>.
		/// </returns>
		protected override bool RequiresCalculationInternal()
		{
			// A value already present on the sub installation is kept; it is recalculated only
			// after invalidation has set it to null.
			return !Subinstallation.PGenPerInverter.HasValue;
		}

		/// <summary>
		/// Applies the results to the model.
		/// </summary>
		protected override void ApplyResultInternal()
		{
			// The value is queued and only written to the model by Flush.
			ChangeEmitter.Add(Subinstallation, x => x.PGenPerInverter, result);
			ChangeEmitter.Flush();
		}

		/// <summary>
		/// Invalidates the result set.
		/// </summary>
		protected override void InvalidateResultSetInternal()
		{
			// Clearing the value to null is what makes RequiresCalculationInternal report true
			// again.
			ChangeEmitter.AddSetNull(Subinstallation, x => x.PGenPerInverter);
			ChangeEmitter.Flush();
		}

		#endregion
	}
}
