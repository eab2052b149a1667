namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;


    /// <summary>
    /// <para>Das CalculationModul für PAcNom(Total).<br />
    /// Die Berechnung ist abhängig von den Abhängikeiten:<br />
    /// 1. InverterCount<br />
    /// 2. Inverter<br />
    /// </para>
    /// </summary>
    public class MiscSubinstallationAcNomTotal : AbstractSubinstallationModule 
    {
        private double result;

        /// <summary>
        /// Der Konstruktor
        /// </summary>
        /// <param name="subinstallation">Die entsprechende Subinstallation für diese Berechnung</param>
        /// <param name="resources">Der ResourceProvider</param>
        /// <param name="repository">Das Repository mit den Properties</param>
        public MiscSubinstallationAcNomTotal(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            // These two registrations match the inputs read in CalculateResultSet, so a change to
            // either one clears PAcNom.
            Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.InverterCount);
            Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.Inverter);
        }

        /// <summary>
        /// Berechnet das Ergebnis .
        /// </summary>
        public override void CalculateResultSet()
        {
            // For example, 4 inverters at 5000 give 20000. IsSourceSetValid must return true
            // first, otherwise Value or the Inverter access throws.
            result = (Subinstallation.InverterCount.Value * Subinstallation.Inverter.PInvACnom);
        }

        /// <summary>
        /// Validiert ob das Ergebnis berechnet werden darf.
        /// </summary>
        /// <returns> true wenn die Berechnung gestartet werden darf.</returns>
        public override bool IsSourceSetValid()
        {
            return 
                Subinstallation.Inverter != null && 
                Subinstallation.InverterCount.HasValue;
        }

        /// <summary>
        /// prüft, ob sich formale Parameter geändert haben, dann ist das Ergebnis ungültig
        /// </summary>
        /// <returns> true wenn das Ergebnis ungültig ist.</returns>
        protected override bool RequiresCalculationInternal()
        {
            // Calculation is only needed while PAcNom is null; a stored value counts as up to date
            // until invalidation sets it to null.
            return !Subinstallation.PAcNom.HasValue;
        }

        /// <summary>
        /// Speichert das Berechnete Ergebnis in der jeweiligen Entität.
        /// </summary>
        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(
                 this.Subinstallation,
                 x => x.PAcNom,
                 result);

            // The queued change is written only on Flush.
            ChangeEmitter.Flush();
        }

        /// <summary>
        /// Lösst das Ergebnis auf null setzen.
        /// Es sollte nur aufgerufen werden wenn RequiresCalculationInternal false zurückgibt.
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(
                 this.Subinstallation,
                 x => x.PAcNom);

            ChangeEmitter.Flush();
        }
    }
}
