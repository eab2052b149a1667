/*
 * Computes the power, area and module totals of one subinstallation and writes them back to it.
 * The module sums module counts and areas over the connected subgenerators. It passes these,
 * together with the subinstallation's per-inverter generator power, effective DC and AC inverter
 * power and inverter count, to SubinstallationCalculations.CalculateTotalValues. The returned
 * container is kept in a field until ApplyResultInternal emits its five values through the
 * ChangeEmitter. InvalidateResultSetInternal nulls those five outputs plus NomPowerRatio.
 * CalculateResultSet unwraps nullable inputs with .Value, so it relies on IsSourceSetValid having
 * returned true first.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    using System;
    using System.Linq;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;
    using RENMENO.EvbeZa.Domain.Calculation;

    public class CLSubinstallationTotalValues : AbstractSubinstallationModule
    {
        /// <summary>
        /// Holds the last computed totals; only CalculateResultSet sets it, so ApplyResultInternal
        /// must run after a calculation.
        /// </summary>
        private SubinstallationCalculations.ResultContainerTotalPower result;

        /// <summary>
        /// Der Konstruktor
        /// </summary>
        /// <param name="subinstallation">Die entsprechende Subinstallation für diese Berechnung</param>
        /// <param name="resources">Der ResourceProvider</param>
        /// <param name="repository">Das Repository mit den Properties</param>
        public CLSubinstallationTotalValues(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository) : base(subinstallation, resources, repository)
        {
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.InverterCount);
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.Inverter);
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.PInvDcEffective);
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.PInvAcEffective);
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.PGenPerInverter);
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
            // A tracker switching its subgenerator changes which subgenerators are summed, so the
            // totals must be recomputed.
            this.Invalidate.WhenAnyObjectOfType<MPPTracker>().ThatIsPartOf(this.Subinstallation).ChangesItsProperty(x => x.ConnectedSubgenerator);
            // Module count and area changes on any currently connected subgenerator invalidate the
            // sums taken in CalculateResultSet.
            this.Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsMemberOf(this.ConnectedSubgenerators).ChangesItsProperty(x => x.ModulesGen);
            this.Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsMemberOf(this.ConnectedSubgenerators).ChangesItsProperty(x => x.AreaGen);
        }

        public override void CalculateResultSet()
        {
            // A subgenerator with no module count contributes 0; for example, counts 20, null and
            // 12 sum to 32.
            int modulesTotalConnected = ConnectedSubgenerators.Sum(x => x.ModulesGen ?? 0);
            // Area follows the same rule: a null AreaGen counts as 0 in the total.
            double areaTotal = ConnectedSubgenerators.Sum(x => x.AreaGen ?? 0);
            // Each .Value throws InvalidOperationException if the nullable is empty, which
            // IsSourceSetValid rules out.
            this.result = SubinstallationCalculations.CalculateTotalValues(Subinstallation.PGenPerInverter.Value, Subinstallation.PInvDcEffective.Value, Subinstallation.PInvAcEffective.Value, modulesTotalConnected, areaTotal, Subinstallation.InverterCount.Value);
        }

        /// <summary>
        /// Validiert ob das Ergebnis berechnet werden darf.
        /// </summary>
        /// <returns> true wenn die Berechnung gestartet werden darf.</returns>
        public override bool IsSourceSetValid()
        {
            // Besides the inverter and four subinstallation inputs, at least one connected
            // subgenerator must have PGen, AreaGen and ModulesGen all set. Other subgenerators
            // with missing values are still summed with 0.
            return
                   this.Subinstallation.Inverter != null &&
                   Subinstallation.InverterCount.HasValue &&
                   Subinstallation.PGenPerInverter.HasValue &&
                   Subinstallation.PInvDcEffective.HasValue &&
                   Subinstallation.PInvAcEffective.HasValue &&
                   this.ConnectedSubgenerators.Where(x => x.PGen.HasValue && x.AreaGen.HasValue && x.ModulesGen.HasValue).Count() != 0;
        }

        /// <summary>
        /// prüft, ob sich formale Parameter geändert haben, dann ist das Ergebnis ungültig
        /// </summary>
        /// <returns> true wenn das Ergebnis ungültig ist.</returns>
        protected override bool RequiresCalculationInternal()
        {
            // Returns true as soon as any one of the five outputs is null, so a partly cleared
            // result is computed again.
            return
                !(
                   Subinstallation.PGen.HasValue &&
                   Subinstallation.PSystemDC.HasValue &&
                   Subinstallation.PSystemAC.HasValue &&
                   Subinstallation.Area.HasValue &&
                   Subinstallation.ModulesTotalConnected.HasValue
                );
        }

        /// <summary>
        /// Speichert das Berechnete Ergebnis in der jeweiligen Entität.
        /// </summary>
        protected override void ApplyResultInternal()
        {
            // The subinstallation's PGen receives the container's PTotalDC value, not a field
            // named PGen.
            ChangeEmitter.Add(
                 this.Subinstallation,
                 x => x.PGen,
                 result.PTotalDC);

            ChangeEmitter.Add(
                this.Subinstallation,
                x => x.PSystemDC,
                result.PSystemDC);

            ChangeEmitter.Add(
                this.Subinstallation,
                x => x.PSystemAC,
                result.PSystemAC);

            ChangeEmitter.Add(
                this.Subinstallation,
                x => x.Area,
                result.Area);

            // ModulesTotalConnected receives the container's ModulesTotal.
            ChangeEmitter.Add(
                this.Subinstallation,
                x => x.ModulesTotalConnected,
                result.ModulesTotal);


            // Flush comes after all five Add calls, so the queued changes are emitted together.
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
                x => x.PGen);
        
            ChangeEmitter.AddSetNull(
                this.Subinstallation,
                x => x.PSystemDC);

            ChangeEmitter.AddSetNull(
                this.Subinstallation,
                x => x.PSystemAC);

            ChangeEmitter.AddSetNull(
                this.Subinstallation,
                x => x.ModulesTotalConnected);

            ChangeEmitter.AddSetNull(
                this.Subinstallation,
                x => x.Area);

            // NomPowerRatio is cleared here as well, although ApplyResultInternal never writes it.
            ChangeEmitter.AddSetNull(
                this.Subinstallation,
                x => x.NomPowerRatio);

            // Flush emits the six null assignments queued above.
            ChangeEmitter.Flush();
        }
    }
}
