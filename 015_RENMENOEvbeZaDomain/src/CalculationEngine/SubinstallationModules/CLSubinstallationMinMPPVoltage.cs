namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    /// <summary>
    /// Calculation module providing the minimum MPP voltage of a subinstallation.
    /// </summary>
    public class CLSubinstallationMinMPPVoltage : AbstractSubinstallationModule
    {
        /// <summary>
        /// The result value.
        /// </summary>
        private double result;

        /// <summary>
        /// Initializes a new instance of the <see cref="CLSubinstallationMinMPPVoltage"/> class.
        /// </summary>
        /// <param name="subinstallation">
        /// The subinstallation.
        /// </param>
        /// <param name="resources">
        /// The resources.
        /// </param>
        public CLSubinstallationMinMPPVoltage(Subinstallation subinstallation, ICalculationResourceProvider resources, RENMENO.EvbeZa.Domain.ManagedEntities.IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            // Changing the power factor, the inverter or the project's grid voltage nulls
            // MinMPPVoltage so it is worked out again.
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.PowerFactor);
            this.Invalidate.WhenTargetObject(this.Subinstallation).ChangesItsProperty(x => x.Inverter);
            this.Invalidate.WhenTargetObject(this.Project).ChangesItsProperty(x => x.InternalGridVoltage);
        }

        /// <summary>
        /// Calculates the result set.
        /// </summary>
        public override void CalculateResultSet()
        {
            // Relies on IsSourceSetValid having confirmed that the inverter, power factor and grid
            // voltage are all non-null.
            this.result = this.Subinstallation.Inverter.GetMinMPPvoltage(this.Project.InternalGridVoltage.Value, this.Subinstallation.PowerFactor.Value);
        }

        /// <summary>
        /// Determines whether the calculation source parameters are sufficient to calculate result set or remained are empty.
        /// </summary>
        /// <returns>
        /// True if calculation parameters are set correctly, otherwise false.
        /// </returns>
        public override bool IsSourceSetValid()
        {
            return this.Subinstallation.Inverter != null && this.Subinstallation.PowerFactor != null && this.Project.InternalGridVoltage != null;
        }

        /// <summary>
        /// Determines whether the result set require to be recalculated.
        /// </summary>
        /// <returns>
        /// True if results require to be recalculated, otherwise false.
        /// </returns>
        protected override bool RequiresCalculationInternal()
        {
            // A result is only missing when MinMPPVoltage is null; a stale value is cleared by the
            // invalidation rules, not detected here.
            return this.Subinstallation.MinMPPVoltage == null;
        }

        /// <summary>
        /// Applies calculated result set to entities for making changes.
        /// </summary>
        protected override void ApplyResultInternal()
        {
            this.ChangeEmitter.Emit(this.Subinstallation, x => x.MinMPPVoltage, this.result);
        }

        /// <summary>
        /// Sets result entity parameters to invalid value.
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            // Null marks the value as needing recalculation in RequiresCalculationInternal.
            this.ChangeEmitter.EmitNull(this.Subinstallation, x => x.MinMPPVoltage);
        }
    }
}
