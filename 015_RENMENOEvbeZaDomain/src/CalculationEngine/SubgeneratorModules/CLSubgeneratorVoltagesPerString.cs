using System.Linq;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubgeneratorModules
{
	using SubgeneratorCalculations = RENMENO.EvbeZa.Domain.Calculation.SubgeneratorCalculations;
	// Calculates subgenerator specific voltages.
	internal class CLSubgeneratorVoltagesPerString : AbstractSubgeneratorModule
	{
		/// <summary>
		/// Carries all four string voltages from the calculation to ApplyResultInternal in one
		/// container.
		/// </summary>
		private SubgeneratorCalculations.ResultContainerStringVoltage result;

		/// <summary>
		/// Initializes a new instance of the <see cref="CLSubgeneratorVoltagesPerString"/> class.
		/// </summary>
		/// <param name="subgenerator">The subgenerator.</param>
		/// <param name="resources">The resources.</param>
		/// <param name="repository">The repository.</param>
		public CLSubgeneratorVoltagesPerString(Subgenerator subgenerator, 
			ICalculationResourceProvider resources, IManagedEntityRepository repository) : 
			base(subgenerator, resources, repository)
		{
			// fields that affect the base value used to calculate the result (DependsOn)
			Invalidate.WhenTargetObject(Subgenerator).
				ChangesItsProperty(x => x.ModulesPerString);

			// The module voltages live on the parent generator, so changes there must also clear
			// this subgenerator's string voltages.
			Invalidate.WhenTargetObject(Generator).
				ChangesItsProperty(x => x.UModMPPmin);
			Invalidate.WhenTargetObject(Generator).
				ChangesItsProperty(x => x.UModMPPdes);
			Invalidate.WhenTargetObject(Generator).
				ChangesItsProperty(x => x.UModMPPmax);
			// UMod0Tmin feeds the open circuit voltage at minimum temperature, the only input not
			// tied to the MPP range.
			Invalidate.WhenTargetObject(Generator).
				ChangesItsProperty(x => x.UMod0Tmin);
		}

		#region AbstractSubgeneratorModule Members

		/// <summary>
		/// Performs the calculations.
		/// </summary>
		public override void CalculateResultSet()
		{
			// The .Value reads throw on null, so this must only run after IsSourceSetValid has
			// confirmed all five inputs.
			result = SubgeneratorCalculations.CalculateVoltagesPerString(Generator.UMod0Tmin.Value,
				Generator.UModMPPmin.Value, Generator.UModMPPmax.Value,
				Generator.UModMPPdes.Value, Subgenerator.ModulesPerString.Value);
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
			// All five inputs are required; a single missing value blocks the whole calculation.
			return Subgenerator.ModulesPerString.HasValue && Generator.UMod0Tmin.HasValue
				&& Generator.UModMPPdes.HasValue && Generator.UModMPPmax.HasValue
				&& Generator.UModMPPmin.HasValue;
		}

		/// <summary>
		/// Determines whether this module requires calculation.
		/// </summary>
		/// <returns>
		///   <c>true</c> if this module requires calculation; otherwise, <c>false</c>.
		/// </returns>
		protected override bool RequiresCalculationInternal()
		{
			// Recalculation is needed as soon as any one of the four voltages is missing, not only
			// when all are.
			return !(Subgenerator.UGen0TMin.HasValue && Subgenerator.UGenMPPdes.HasValue
				&& Subgenerator.UGenMPPmax.HasValue && Subgenerator.UGenMPPmin.HasValue);
		}

		/// <summary>
		/// Applies the results to the model.
		/// </summary>
		protected override void ApplyResultInternal()
		{
			// The open circuit result field UGen0TK is stored into UGen0TMin; the names differ
			// between result and model.
			ChangeEmitter.
				Add(Subgenerator, x => x.UGen0TMin, result.UGen0TK);
			ChangeEmitter.
				Add(Subgenerator, x => x.UGenMPPdes, result.UGenMPPdes);
			ChangeEmitter.
				Add(Subgenerator, x => x.UGenMPPmax, result.UGenMPPmax);
			ChangeEmitter.
				Add(Subgenerator, x => x.UGenMPPmin, result.UGenMPPmin);
			// The four values are queued and written together by one Flush.
			ChangeEmitter.Flush();
		}

		/// <summary>
		/// Invalidates the result set.
		/// </summary>
		protected override void InvalidateResultSetInternal()
		{
			// All four voltages are cleared together, so the model never holds a partial set.
			ChangeEmitter.
				AddSetNull(Subgenerator, x => x.UGen0TMin);
			ChangeEmitter.
				AddSetNull(Subgenerator, x => x.UGenMPPdes);
			ChangeEmitter.
				AddSetNull(Subgenerator, x => x.UGenMPPmax);
			ChangeEmitter.
				AddSetNull(Subgenerator, x => x.UGenMPPmin);
			ChangeEmitter.Flush();
		}

		#endregion
	}
}
