using System;
using System.Linq;
using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    /// <summary>
    /// Calculation/Derivation Module for the 'ConnectedModuleArea' property of an Subinstallation.
    /// </summary>
    public class CLSubinstallationConnectedModuleArea : AbstractSubinstallationModule
    {
        // Partial result set
        private double result;

        /// <summary>Creates a new 'CLSubinstallationConnectedModuleArea' instance.</summary>
        public CLSubinstallationConnectedModuleArea(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subinstallation, resources, repository)
        {
            // Source-set affecting objects
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.InverterCount);
            // Replacing the tracker list can change which subgenerators are connected, which
            // changes the area.
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
            // Re-pointing a single tracker to another subgenerator changes the connected set in
            // the same way.
            Invalidate.WhenAnyObjectOfType<MPPTracker>().ThatIsPartOf(Subinstallation).ChangesItsProperty(x => x.ConnectedSubgenerator);
            // Only area changes of currently connected subgenerators invalidate the result; other
            // subgenerators are ignored.
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsMemberOf(ConnectedSubgenerators).ChangesItsProperty(x => x.AreaGen);
        }

        #region AbstractValueModule overrides

        /// <summary>
        /// Calculates the partial result set
        /// </summary>
        public override void CalculateResultSet()
        {
            // Sum of the subgenerator areas multiplied with their corresponding quantity in the subinstallation
            result = ConnectedSubgenerators.Where(x => x.AreaGen.HasValue).Sum(x => x.AreaGen.Value*Subinstallation.InverterCount.Value);
        }

        /// <summary>
        /// Returns true if the source set required for this value module is complete and consistent
        /// </summary>
        /// <returns>True/False</returns>
        public override bool IsSourceSetValid()
        {
            // The inverter count is read with .Value during calculation, so it must be set before
            // calculating; at least one connected area is also required.
            return Subinstallation.InverterCount.HasValue && (ConnectedSubgenerators.Where(x => x.AreaGen.HasValue).Count() > 0);
        }

        /// <summary>
        /// Determines whether the aggregation needs to be recalculated.
        /// </summary>
        /// <returns>
        /// true, if the target object of this module does not have a value ot the target property set
        /// false, if the value of the target property is set
        /// </returns>
        protected override bool RequiresCalculationInternal()
        {
            // A recalculation is needed only while Area is unset; invalidation clears it, which
            // re-arms this check.
            return !Subinstallation.Area.HasValue;
        }

        /// <summary>
        /// Applies the result set to the target object
        /// </summary>
        protected override void ApplyResultInternal()
        {
            // The computed connected module area is written to the Area property of the
            // subinstallation.
            ChangeEmitter.Emit(Subinstallation, x => x.Area, result);
        }

        /// <summary>
        /// Invalidates the result set, i.e. resets the property value.
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.EmitNull(Subinstallation, x => x.Area);
        }

        #endregion
    }
}
