using System.Collections.Generic;

using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules
{
    /// <summary>
    /// Diese Klasse stellt die MPP Tracker Subprojekt-Kabelstatistik Dc Berechnung zur Verfügung.
    /// </summary>
    public class CableStatisticsDc : AbstractMppTrackerModule
	{
		private IList<CableQuantity> resultCables;
		private double resultLength;

        /// <summary>
        /// Der Konstruktor für den MppTracker-TreeModule CableStatisticsDc.
        /// </summary>
        /// <param name="mppTracker">Der MPP Tracker für den, auf Grund des Änderungsstatus dieser TreeModule,
        ///  die Kabelstatistik neu berechnet wird.</param>
        /// <param name="resources">Die Ressourcen</param>
        public CableStatisticsDc(MPPTracker mppTracker, ProjectManager.ICalculationResourceProvider resources, ManagedEntities.IManagedEntityRepository repository) :
			base(mppTracker, resources, repository)
		{
			// Only the cable type and length of the current DC cable are watched, along with which
			// subgenerator is connected and its string count.
			Invalidate
				.WhenAnyObjectOfType<Cable>()
				.ThatIsEqualTo(() => MppTracker.CableDC)
				.ChangesItsProperty(x => x.CableType);
			Invalidate
				.WhenAnyObjectOfType<Cable>()
				.ThatIsEqualTo(() => MppTracker.CableDC)
				.ChangesItsProperty(x => x.Length);
			Invalidate
				.WhenTargetObject(MppTracker)
				.ChangesItsProperty(x => x.ConnectedSubgenerator);
			Invalidate
				.WhenAnyObjectOfType<Subgenerator>()
				.ThatIsEqualTo(() => ConnectedSubgenerator)
				.ChangesItsProperty(x => x.StringCount);
		}

        /// <summary>
        /// In diesem Rechennknoten wird auf Grundlage der DC-Kabel und der Anzahl der Strings im angebundenen 
        /// Subgenerator die Kabelstatistik im MPP Tracker neu berechnet.
        /// </summary>
        public override void CalculateResultSet()
		{
		    Cable mppTrackerCable = MppTracker.CableDC;
			// With no positive length the result is an empty list and zero length, not a missing
			// value.
			if (mppTrackerCable.Length > 0 && mppTrackerCable.Length.HasValue)
			{
				// Each string needs an outgoing and a return conductor, hence the factor 2.
				// Example: 25 m cable and 8 strings give 25 * 2 * 8 = 400 m of that cable type.
				resultLength = mppTrackerCable.Length.Value * 2 * MppTracker.ConnectedSubgenerator.StringCount.Value;
				resultCables = new List<CableQuantity>()
				{
					new CableQuantity(mppTrackerCable.CableType, resultLength),
				}.AsReadOnly();
			}
			else
			{
				resultLength = 0.0;
				resultCables = new List<CableQuantity>().AsReadOnly();
			}
		}

        /// <summary>
        /// Gibt an ob die Netzgröße gerade gültig ist.
        /// </summary>
        /// <returns>Gibt an ob die Projektgröße und die enthaltenden Projektmodule gerade gültig sind.</returns>
		public override bool IsSourceSetValid()
		{
		    // A connected subgenerator with a string count is required because CalculateResultSet
		    // reads StringCount.Value; virtual subprojects get no DC cable statistics.
		    return MppTracker.CableDC.AllValuesValid()
		           && ConnectedSubgenerator != null
		           && ConnectedSubgenerator.StringCount.HasValue
		           && !Subproject.IsVirtual;
		}

        /// <summary>
        /// Gibt an ob die Berechnung ausgeführt werden muss. Das muss nicht notwendigerweise im Unterbau geprüft werden.
        /// </summary>
        /// <returns>Flag der angibt ob die Berechnung ausgeführt werden muss</returns>
        protected override bool RequiresCalculationInternal()
		{
			return !MppTracker.CableStatisticsDc.AllValuesValid();
		}

        /// <summary>
        /// Übernimmt das Berechnungsergebnis.
        /// </summary>
		protected override void ApplyResultInternal()
		{
			ChangeEmitter.Add(
				MppTracker.CableStatisticsDc, x => x.Cables,
				resultCables);
			ChangeEmitter.Add(
				MppTracker.CableStatisticsDc, x => x.TotalLength,
				resultLength);
			ChangeEmitter.Flush();
		}

        /// <summary>
        /// Alle Berechnungsergebnisse werden "ungültig" gesetzt.
        /// </summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(
				MppTracker.CableStatisticsDc, x => x.Cables);
			ChangeEmitter.AddSetNull(
				MppTracker.CableStatisticsDc, x => x.TotalLength);
			ChangeEmitter.Flush();
		}
	}
}
