namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    using RENMENO.EvbeZa.Contracts.Types;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;
    using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
    using RENMENO.EvbeZa.Domain.ProjectState;
    using System.Linq;

    /// <summary>
    /// Modul zum berechnen des Projektobjektzustands von <see cref="Subproject"/>.
    /// </summary>
    public class MiscSubprojectItemState : AbstractSubprojectModule
    {
        /// <summary>
        /// This holds the state between CalculateResultSet and ApplyResultInternal. It is only set
        /// by the calculation.
        /// </summary>
        private IProjectItemStateContainer result;

        /// <summary>
        /// Erstellt ein neues Objekt vom Typ <see cref="MiscSubprojectItemState"/>.
        /// </summary>
        /// <param name="subproject">SubprojectInstance</param>
        /// <param name="resources">CalculationResourceProvider</param>
        /// <param name="repository">ManagedEntityRepository</param>
        public MiscSubprojectItemState(Subproject subproject, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subproject, resources, repository)
        {
            // A change to messages, to the set of subinstallations, or to any subinstallation's
            // state makes this state stale.
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.EvaluationMessages);
            Invalidate.WhenTargetObject(Subproject).ChangesItsProperty(x => x.Subinstallations);
            Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Subproject).ChangesItsProperty(x => x.SubinstallationState);
        }

        /// <summary>
        /// Berechnet das Result-Set für <see cref="Subproject"/> aus der Menge von
        /// <see cref="Subinstallations"/>
        /// </summary>
        public override void CalculateResultSet()
        {
            // The calculation starts from Finished, and each PriorizeWith merges in another state.
            // Warnings and errors are merged last so they apply on top of the subinstallation
            // states.
            this.result = ProjectItemStateContainer.Finished();

            if (this.Subinstallations.Count() > 0)
            {
                foreach (var installation in Subinstallations)
                {
                    this.result = this.result.PriorizeWith(installation.SubinstallationState);
                }
            }
            else
            {
                // A subproject without subinstallations counts as in progress, never finished.
                this.result = this.result.PriorizeWith(ProjectItemStateContainer.InProgress());
            }

            if (this.Subproject.EvaluationMessages.Any(x => x.Type == MessageType.Warning))
            {
                this.result = this.result.PriorizeWith(ProjectItemStateContainer.Warning());
            }

            if (this.Subproject.EvaluationMessages.Any(x => x.Type == MessageType.Error))
            {
                this.result = this.result.PriorizeWith(ProjectItemStateContainer.Error());
            }
        }

        /// <summary>
        /// Prüft die Ziel Elemente <see cref="Subproject"/> ob diese
        /// eine gültige Datengrundlage für die Berechnung zu Verfügung stellt.
        /// </summary>
        /// <returns><c>true</c> wenn dies der fall ist, sonst <c>false</c>.</returns>
        public override bool IsSourceSetValid()
        {
            // Every subinstallation must have a defined state first. With no subinstallations this
            // is true.
            return this.Subinstallations.All(x => x.SubinstallationState.State != ProjectItemState.Undefined);
        }

        /// <summary>
        /// Prüft ob in den gegebenen Ausgangsdaten für <see cref="Subproject"/> das Reult-Set
        /// berechnet werden muss.
        /// </summary>
        /// <returns><c>true</c> falls dies der Fall ist, sonst <c>false</c></returns>
        protected override bool RequiresCalculationInternal()
        {
            // A recalculation happens only after invalidation has reset the state to Undefined.
            return this.Subproject.SubprojectState.State == ProjectItemState.Undefined;
        }

        /// <summary>
        /// Wendet die Ergebnisse einer Berechnung an.
        /// </summary>
        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(this.Subproject, x => x.SubprojectState, this.result);
            // The flush publishes the change right away so dependent modules see the new state.
            ChangeEmitter.Flush();
        }

        /// <summary>
        /// Invalidiert die letzte Berechnung indem der Wert
        /// von <see cref="Subproject"/> auf "Undefinded" gesetzt wird.
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            // Resetting to Undefined is what makes RequiresCalculationInternal return true, and it
            // also blocks parent states that check IsSourceSetValid.
            ChangeEmitter.Add(this.Subproject, x => x.SubprojectState, ProjectItemStateContainer.Undefined());
            ChangeEmitter.Flush();
        }
    }
}
