using System.Linq;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    /// <summary>
    /// <c>CableLosses</c> project module determining whether a project promises to support the
    /// calculation of cable losses.
    /// AC precondition:
    ///		- Project has a power grid.
    ///		- No inverter is a Sunny Central inverter.
    /// DC precondition:
    ///		- Project has a power grid.
    /// </summary>
    public class CableLossesAvailable 
		: AbstractProjectModule
    {
		// local result fields.
		private bool resultAc; // result for AC.
		private bool resultDc; // result for DC.
		
		public CableLossesAvailable(Project project, ICalculationResourceProvider resources, Domain.ManagedEntities.IManagedEntityRepository repository)			
        : base(project, resources, repository)
        {
			// Each registration below lists an input of CalculateResultSet; an input added there
			// without a matching trigger here leaves a stale result.
			Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.PowerGrid);
			Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
			Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.Subinstallations);
			Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Project).ChangesItsProperty(x => x.Inverter);
        }

		/// <summary>
		/// Calculates the result set.
		/// </summary>
		public override void CalculateResultSet()
		{
			// Subinstallations without an inverter are skipped, so an empty or unassigned project
			// counts as having no Sunny Central inverter.
			bool hasSunnyCentralInverter = Subinstallations
				.Where(x => x.Inverter != null)
				.Any(x => x.Inverter.IsSunnyCentral);
			
            // PowerGrid is read without a null check; IsSourceSetValid must be consulted first.
            resultAc = Project.PowerGrid.ACCalculationAllowed && !hasSunnyCentralInverter;
			// DC support depends only on having a power grid, which IsSourceSetValid already
			// requires, so it is always true here.
			resultDc = true;
		}

         /// <summary>
        /// Returns a value indicating whether the calculation can be executed.
        /// </summary>
        /// <returns>True if all preconditions are met. </returns>
        public override bool IsSourceSetValid()
        {
			return Project.PowerGrid != null;
        }

		/// <summary>
		/// Determines whether a recalculation is required.
		/// </summary>
		/// <returns>
		/// True if a recalculation should take place, otherwise false.
		/// </returns>
		protected override bool RequiresCalculationInternal()
		{
			return !Project.SupportsCableLosses.HasValue;
		}
		
		/// <summary>
		/// Assigns the result of the calculation to properties of the target object.
		/// </summary>
		protected override void ApplyResultInternal ()
		{
			// Mark target objects to change.
			ChangeEmitter.Add(Project, x => x.SupportsCableLossesAc, resultAc);
			ChangeEmitter.Add(Project, x => x.SupportsCableLossesDc, resultDc);
			
			// A calculation the project can no longer support is switched off rather than left
			// enabled; an already disabled flag is not re-emitted.
			if (!resultAc && Project.CalculateAcCableLosses)
			{
				ChangeEmitter.Add(Project, x => x.CalculateAcCableLosses, false);
			}
			
			if (!resultDc && Project.CalculateDcCableLosses)
			{
				ChangeEmitter.Add(Project, x => x.CalculateDcCableLosses, false);
			}
			
			// The combined flag is written after the per-side flags, and its non-null value stops
			// RequiresCalculationInternal from asking again.
			ChangeEmitter.Add(Project, x => x.SupportsCableLosses, resultAc || resultDc);

			ChangeEmitter.Flush();
		}

		/// <summary>
		/// Invalidates the result set.
		/// </summary>
		protected override void InvalidateResultSetInternal()
		{
			// Only the combined flag is cleared; setting it to null is what
			// RequiresCalculationInternal detects to trigger the next calculation.
			ChangeEmitter.AddSetNull(Project, x => x.SupportsCableLosses);

			// Changes are queued on the emitter and take effect only on Flush.
			ChangeEmitter.Flush();
		}
    }
}
