/*
 * Combines the DC cable statistics of the project's subinstallations into the project's own DC
 * cable statistics. The constructor recalculates on changes to the project's DC cable-loss flag,
 * its subprojects, their subinstallations, or any DC statistics property of a subinstallation.
 * Results are written through the change emitter and nulled on invalidation.
 */
using System.Collections.Generic;
using System.Linq;

using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
	public class AGGCableStatisticsDc : AbstractProjectModule
	{
		private IList<CableQuantity> resultCables;
		private double resultLength;

	    public AGGCableStatisticsDc(
			Project project,
			ProjectManager.ICalculationResourceProvider resources,
			ManagedEntities.IManagedEntityRepository repository)
			: base(project, resources, repository)
		{
			Invalidate
				.WhenTargetObject(Project)
				.ChangesItsProperty(x => x.SupportsCableLossesDc);

            Invalidate
                .WhenTargetObject(Project)
                .ChangesItsProperty(x => x.Subprojects);

			Invalidate
				.WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(Project)
				.ChangesItsProperty(x => x.Subinstallations);

			Invalidate
				.WhenAnyObjectOfType<CableStatistics>()
                .ThatIsPartOf(Project)
                .AndDeclaredAs<Subinstallation>(x => x.CableStatisticsDc)
				.ChangesAnyProperty();
		}

		public override void CalculateResultSet()
		{
		    // Only subinstallations whose DC statistics are fully valid contribute.
		    var results =
                Subinstallations
				.Where(y => y.CableStatisticsDc.AllValuesValid())
				.Select(x => x.CableStatisticsDc)
		        .ToList();

			// Aggregate has no seed, so it needs at least one entry, which IsSourceSetValid's Any
			// check guarantees; three statistics A, B, C merge as Merge(Merge(A, B), C).
			resultCables = results
				.Select(x => x.Cables)
				.Aggregate((x1, x2) => CableStatistics.MergeQuantities(x1, x2))
				.ToList()
				.AsReadOnly();
			// Total length is summed from the merged quantities.
			resultLength = resultCables.Sum(x => x.Length);
		}

	    public override bool IsSourceSetValid()
		{
			// Besides one valid subinstallation, the project must support DC cable losses.
			return
				Subinstallations.Any(x => x.CableStatisticsDc.AllValuesValid())
                && Project.SupportsCableLossesDc;
		}

		protected override bool RequiresCalculationInternal()
		{
			return !Project.CableStatisticsDc.AllValuesValid();
		}

	    protected override void ApplyResultInternal()
		{
			ChangeEmitter.Add(
				Project.CableStatisticsDc, x => x.Cables,
				resultCables);
			ChangeEmitter.Add(
				Project.CableStatisticsDc, x => x.TotalLength,
				resultLength);
			// Both queued values are emitted together by this single flush.
			ChangeEmitter.Flush();
		}

		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(
				Project.CableStatisticsDc, x => x.Cables);
			ChangeEmitter.AddSetNull(
				Project.CableStatisticsDc, x => x.TotalLength);
			ChangeEmitter.Flush();
		}
	}
}
