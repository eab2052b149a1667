using System.Collections.Generic;

using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    /// <summary>
    /// Diese Klasse stellt die Berechnung für die Kabelstatistik vom AC-Bereich aber ohne den Wechselrichtertrafo zur
    /// Verfügung.
    /// </summary>
    public class CableStatisticsAc : AbstractProjectModule
	{
		private IList<CableQuantity> resultCables;
		private double resultLength;

        /// <summary>
        /// Der Konstruktor für den Projekt-TreeModule CableStatisticsAc.
        /// </summary>
        /// <param name="project">Das Projekt für das, auf Grund des Änderungsstatus dieser TreeModule, die Kabelstatistik neu berechnet wird.</param>
        /// <param name="resources">Die Ressourcen</param>
        public CableStatisticsAc(Project project, ProjectManager.ICalculationResourceProvider resources, ManagedEntities.IManagedEntityRepository repository)
	        : base(project, resources, repository)
		{
			// Recalculate when the AC switch changes or when either partial statistic (AC1, AC2)
			// changes in any property.
			Invalidate
				.WhenTargetObject(Project)
				.ChangesItsProperty(x => x.SupportsCableLossesAc);
			Invalidate
				.WhenTargetObject(Project.CableStatisticsAc1)
				.ChangesAnyProperty();
			Invalidate
				.WhenTargetObject(Project.CableStatisticsAc2)
				.ChangesAnyProperty();
		}

        /// <summary>
        /// Die Berechnung im Kabelstatistik-AC-Rechennknoten. Berechnet wird die Kabelstatistik abhängig 
        /// von den Kabelstatistiken AC1 und AC2.
        /// </summary>
        public override void CalculateResultSet()
		{
			// Starting from an empty list and zero length gives an empty result if neither partial
			// statistic is valid.
			resultCables = new List<CableQuantity>();
			resultLength = 0.0;

			// Each partial statistic is added only when fully valid, so a missing AC2 (no
			// sub-distribution) does not block AC1. Example: AC1 120 m and AC2 30 m give a total
			// of 150 m.
			if (Project.CableStatisticsAc1.AllValuesValid())
			{
				resultLength += Project.CableStatisticsAc1.TotalLength.Value;
				// Merging combines quantities of the same cable type from both parts into one
				// list.
				resultCables = CableStatistics.MergeQuantities(
					resultCables, Project.CableStatisticsAc1.Cables);
			}

			if (Project.CableStatisticsAc2.AllValuesValid())
			{
				resultLength += Project.CableStatisticsAc2.TotalLength.Value;
				resultCables = CableStatistics.MergeQuantities(
					resultCables, Project.CableStatisticsAc2.Cables);
			}
        }

        ///<summary>
        ///Gibt an ob die Netzgröße gerade gültig ist.
        /// </summary>
        /// <returns>Gibt an ob die Projektgröße gerade gültig ist.</returns>
	    public override bool IsSourceSetValid()
		{
			// && binds tighter than ||, so SupportsCableLossesAc only qualifies the AC2 branch; a
			// valid AC1 alone makes the source set valid.
			return
				Project.CableStatisticsAc1.AllValuesValid()
				|| Project.CableStatisticsAc2.AllValuesValid() 
					&& Project.SupportsCableLossesAc;
		}

        /// <summary>
        /// Gibt an ob die Berechnung ausgeführt werden muss. Das muss nicht notwendigerweise im Unterbau geprüft werden.
        /// </summary>
        /// <returns>Flag der angibt ob die Berechnung ausgeführt werden muss</returns>
		protected override bool RequiresCalculationInternal()
		{
			// Calculation is needed as long as the combined AC statistic is not fully valid.
			return !Project.CableStatisticsAc.AllValuesValid();
		}

        /// <summary>
        /// Übernimmt das Berechnungsergebnis.
        /// </summary>
	    protected override void ApplyResultInternal()
		{
			ChangeEmitter.Add(
				Project.CableStatisticsAc, x => x.Cables,
				resultCables);
			ChangeEmitter.Add(
				Project.CableStatisticsAc, x => x.TotalLength,
				resultLength);
			ChangeEmitter.Flush();
		}

        /// <summary>
        /// Alle Berechnungsergebnisse werden "ungültig" gesetzt.
        /// </summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(
				Project.CableStatisticsAc, x => x.Cables);
			ChangeEmitter.AddSetNull(
				Project.CableStatisticsAc, x => x.TotalLength);
			ChangeEmitter.Flush();
		}
	}
}
