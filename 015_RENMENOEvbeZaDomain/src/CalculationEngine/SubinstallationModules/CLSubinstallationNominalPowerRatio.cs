/*
 * Computes a subinstallation's nominal power ratio from its effective DC inverter power and its
 * generator power per inverter, delegating the formula to SubinstallationCalculations. A change to
 * either input clears the ratio. The calculation runs once both inputs are present and the stored
 * NomPowerRatio is null.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    using SubinstallationCalculations = RENMENO.EvbeZa.Domain.Calculation.SubinstallationCalculations;
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly.
    /// </summary>
    class CLSubinstallationNominalPowerRatio : AbstractSubinstallationModule
    {
        /// <summary>
        /// Last computed ratio, written to NomPowerRatio by ApplyResultInternal.
        /// </summary>
        private double result;

        // constructors
        public CLSubinstallationNominalPowerRatio(Subinstallation subinstallation,
            ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            // The two registrations match the two inputs read in CalculateResultSet.
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.PGenPerInverter);
            Invalidate
                .WhenTargetObject(Subinstallation)
                .ChangesItsProperty(x => x.PInvDcEffective);
        }

        public override void CalculateResultSet()
        {
            // The argument order is PInvDcEffective first, then PGenPerInverter. Swapping them
            // would pass the values in the opposite order.
            result = SubinstallationCalculations.CalculateNominalPowerRatio(Subinstallation.PInvDcEffective.Value, Subinstallation.PGenPerInverter.Value);
        }

        public override bool IsSourceSetValid()
        {
            return Subinstallation.PInvDcEffective != null &&
                   Subinstallation.PGenPerInverter != null;
        }

        protected override bool RequiresCalculationInternal()
        {
            // The ratio is recomputed only while it is unset; invalidation is what sets it back to
            // null.
            return Subinstallation.NomPowerRatio == null;
        }

        protected override void ApplyResultInternal()
        {
            // Published with Emit rather than queued with Add and Flush.
            ChangeEmitter.Emit(Subinstallation, x => x.NomPowerRatio, result);
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull(Subinstallation, x => x.NomPowerRatio);
        }
    }
}
