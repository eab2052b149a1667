using System;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    /// <summary>
    /// Diese Klasse stellt die Berechnung des Performance Ratio aus dem Anlagen der Teilprojekte ausgehend zur Verfügung.
    /// </summary>
    public class AGGProjectPerformanceRatio : AbstractProjectModule
	{
		private double result;

        /// <summary>
        /// Der Konstruktor für den Projekt-TreeModule ProjectPerformanceRatio.
        /// </summary>
        /// <param name="project">Das Projekt für das, auf Grund des Änderungsstatus dieser TreeModule, das Performance Ratio neu berechnet wird.</param>
        /// <param name="resources">Die Ressourcen</param>
        public AGGProjectPerformanceRatio(ProjectEntities.Project project, ProjectManager.ICalculationResourceProvider resources, ManagedEntities.IManagedEntityRepository repository)
			: base(project, resources, repository)
		{
			// Recalculate when the subproject list changes or when any subproject's performance
			// ratio changes.
			Invalidate
				.WhenTargetObject(Project)
				.ChangesItsProperty(x => x.Subprojects);

			Invalidate
				.WhenAnyObjectOfType<ProjectEntities.Subproject>()
                .ThatIsPartOf(Project)
				.ChangesItsProperty(x => x.PerformanceRatio);
		}

        /// <summary>
        /// Es wird eine aggregierte Performance Ratio aus den Performance Ratio der Teilprojekte des Projektes
        /// berechnent.
        /// </summary>
        public override void CalculateResultSet()
		{
			// Unweighted mean over subprojects that have a ratio; subprojects without one are
			// ignored, not counted as zero. Example: 0.80, 0.84 and one without a value give 1.64
			// / 2 = 0.82.
			var sum = Subprojects
				.Where(x => x.PerformanceRatio.HasValue)
				.Sum(x => x.PerformanceRatio.Value)
				;
			// The divisor is at least one because IsSourceSetValid requires a subproject with a
			// value.
			result = sum / Subprojects.Count(x => x.PerformanceRatio.HasValue);
		}
        /// <summary>
        /// Gibt an ob die Netzgröße gerade gültig ist.
        /// </summary>
        /// <returns>Gibt an ob die Projektgröße gerade gültig ist.</returns>
		public override bool IsSourceSetValid()
		{
			return Subprojects
				.Where(x => x.PerformanceRatio.HasValue)
				.Count() > 0;
		}

        /// <summary>
        /// Gibt an ob die Berechnung ausgeführt werden muss. Das muss nicht notwendigerweise im Unterbau geprüft werden.
        /// </summary>
        /// <returns>Flag der angibt ob die Berechnung ausgeführt werden muss</returns>
        protected override bool RequiresCalculationInternal()
        {
            // Calculation runs only while the project ratio is empty; invalidation clears it.
            return !Project.PerformanceRatio.HasValue;
        }

        /// <summary>
        /// Übernimmt das Berechnungsergebnis.
        /// </summary>
		protected override void ApplyResultInternal()
		{
			ChangeEmitter.Emit(Project, x => x.PerformanceRatio, result);
		}

        /// <summary>
        /// Alle Berechnungsergebnisse werden "ungültig" gesetzt.
        /// </summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.EmitNull(Project, x => x.PerformanceRatio);
		}
	}
}
