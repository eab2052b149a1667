using System.Collections.Generic;

using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    /// <summary>
    /// Diese Klasse stellt die Berechnung der Kabelstatistik allein für das Kabel vom optionalen AC-Verteiler
    /// im AC Bereich zur Verfügung.
    /// </summary>
    public class CableStatisticsAc2 : AbstractProjectModule
	{
		private IList<CableQuantity> resultCables;
		private double resultLength;

        /// <summary>
        /// Der Konstruktor für den Projekt-TreeModule CableStatisticsAc2.
        /// </summary>
        /// <param name="project">Das Projekt für das, auf Grund des Änderungsstatus dieser TreeModule, die Kabelstatistik neu berechnet wird.</param>
        /// <param name="resources">Die Ressourcen</param>
        public CableStatisticsAc2(Project project, ProjectManager.ICalculationResourceProvider resources, ManagedEntities.IManagedEntityRepository repository)
	        : base(project, resources, repository)
		{
			// Recalculate on the AC switch, on the sub-distribution flag, and on any change to the
			// cable currently returned by Project.CableAc2; the lambda is evaluated each time, so
			// a replaced cable is tracked.
			Invalidate
				.WhenTargetObject(Project)
				.ChangesItsProperty(x => x.SupportsCableLossesAc);
			Invalidate
				.WhenTargetObject(Project)
				.ChangesItsProperty(x => x.HasACSubDistribution);
			Invalidate
				.WhenAnyObjectOfType<Cable>()
				.ThatIsEqualTo(() => Project.CableAc2)
				.ChangesAnyProperty();
		}

        /// <summary>
        /// Es wird eine Kabelstatistik für die Kabelverbindung vom ACVerteiler in Richtung Einspeisepunkt berechnet.
        /// Für den Fall, dass das Projekt einen ACVerteiler besitzt.
        /// </summary>
        public override void CalculateResultSet()
		{
	        // Without a sub-distribution, or with no positive length, the result is an empty list
	        // with length zero rather than no result, so the combined AC statistic can still use
	        // it.
	        if (Project.HasACSubDistribution
				&& Project.CableAc2.Length > 0
		        && Project.CableAc2.Length.HasValue)
	        {
		        // A single entry: the AC2 cable type with its length, e.g. a 45 m cable gives one
		        // quantity of 45 m and a total of 45 m.
		        resultCables = new List<CableQuantity>()
		        {
					new CableQuantity(Project.CableAc2.CableType, Project.CableAc2.Length.Value),
		        }.AsReadOnly();
		        resultLength = Project.CableAc2.Length.Value;
	        }
	        else
	        {
		        resultCables = new List<CableQuantity>().AsReadOnly();
		        resultLength = 0.0;
	        }
		}

        ///<summary>
        ///Gibt an ob die Netzgröße gerade gültig ist.
        /// </summary>
        /// <returns>Gibt an ob die Projektgröße gerade gültig ist.</returns>
        public override bool IsSourceSetValid()
		{
			return Project.CableAc2.AllValuesValid();
		}

        /// <summary>
        /// Gibt an ob die Berechnung ausgeführt werden muss. Das muss nicht notwendigerweise im Unterbau geprüft werden.
        /// </summary>
        /// <returns>Flag der angibt ob die Berechnung ausgeführt werden muss</returns>
		protected override bool RequiresCalculationInternal()
		{
			// Calculation is only required while cable losses on the AC side are switched on.
			return !Project.CableStatisticsAc2.AllValuesValid()
				&& Project.SupportsCableLossesAc;
		}

        /// <summary>
        /// Übernimmt das Berechnungsergebnis.
        /// </summary>
		protected override void ApplyResultInternal()
		{
			ChangeEmitter.Add(
				Project.CableStatisticsAc2, x => x.Cables,
				resultCables);
			ChangeEmitter.Add(
				Project.CableStatisticsAc2, x => x.TotalLength,
				resultLength);
			ChangeEmitter.Flush();
		}

        /// <summary>
        /// Alle Berechnungsergebnisse werden "ungültig" gesetzt.
        /// </summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(
				Project.CableStatisticsAc2, x => x.Cables);
			ChangeEmitter.AddSetNull(
				Project.CableStatisticsAc2, x => x.TotalLength);
			ChangeEmitter.Flush();
		}
	}
}
