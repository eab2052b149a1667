using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubgeneratorModules
{
	/// <summary>
	/// Describes the calculation of the <c>CLSubgeneratorModulesGen</c> operator method
	/// </summary>
	internal class CLSubgeneratorModulesGen : AbstractSubgeneratorModule
	{
		/// <summary>
		/// Temporary property for the calculated result
		/// </summary>
		private int result;

		/// <summary>
		/// Constructor. Creates the module instance for a certain subgenerator.
		/// </summary>
		/// <param name="subgenerator">Reference to the subgenerator this instance operates for. Not null.</param>
		/// <param name="resources">Reference to the calculation resource provider, not null.</param>
		/// <param name="repository">Reference to the managed entity repository associated with the project context of this module, not null</param>
		public CLSubgeneratorModulesGen(Subgenerator subgenerator, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(subgenerator, resources, repository)
		{
			// Register corresponding invalidation rules
			Invalidate.WhenTargetObject(Subgenerator).ChangesItsProperty(x => x.ModulesPerString);
			// A change to either factor invalidates the module count.
			Invalidate.WhenTargetObject(Subgenerator).ChangesItsProperty(x => x.StringCount);
		}
				
		/// <summary>
		/// Computes the result set independently of the current result availability.
		/// </summary>
		public override void CalculateResultSet()
		{
			// This relies on the source check having confirmed that both values are positive
			// before this method runs. For example, 4 strings with 18 modules each give 72
			// modules. Integer multiplication can overflow for extreme inputs.
			result = Subgenerator.StringCount.Value * Subgenerator.ModulesPerString.Value;
		}
		
		/// <summary>
		/// Checks the availability of all properties required to calculate a new result set.
		/// </summary>
		/// <returns>This calculation only requires: <c>ModulesPerString</c>, <c>StringCount</c> <br/>- <c>true</c> if the calculation can be performed.</returns>
		public override Boolean IsSourceSetValid()
		{
			// Null values compare as false in lifted comparisons, so a missing value fails the
			// check just as zero or a negative value does.
			return Subgenerator.StringCount > 0 &&
				   Subgenerator.ModulesPerString > 0; 
		}
		
		protected override bool RequiresCalculationInternal()
		{
			// The calculation runs only while the module count is unset.
			return Subgenerator.ModulesGen.HasValue == false;
		}
		
		protected override void ApplyResultInternal()
		{
			ChangeEmitter.Add(Subgenerator, x => x.ModulesGen, result);
			ChangeEmitter.Flush();
		}
		
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(Subgenerator, x => x.ModulesGen);
			ChangeEmitter.Flush();
		}
	}
}
