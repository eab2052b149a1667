/*
 * Subinstallation-level module that prepares the first AC cable section. It combines the DC power
 * of the connected MPP trackers with the inverter data and grid settings to derive the AC current
 * and the power on that cable. Both values go into the subinstallation's CableLossesAc1, the same
 * object the project-level aggregation filters with AllValuesValidForAggregation. Values computed
 * in CalculateResultSet are held in two fields until ApplyResultInternal writes them.
 */
using System;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
    public class CableLossesAC1Prerequisites : AbstractSubinstallationModule
    {
        #region Constructor

        public CableLossesAC1Prerequisites(Subinstallation subInst, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(subInst, resources, repository)
        {
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.Inverter);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.InternalGridVoltage);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.UsesTriPhaseLayout);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.PowerGrid);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
            // Any change to the DC cable losses of an MPP tracker in this subinstallation
            // invalidates the result, because their PowerOnCable values are summed as the input
            // power.
            Invalidate.WhenAnyObjectOfType<CableLosses>().ThatIsPartOf(Subinstallation).AndDeclaredAs<MPPTracker>(x => x.CableLossesDc).ChangesAnyProperty();
        }

        #endregion

        #region Overrides of AbstractProjectModule

        private double resultCurrent;
        private double resultPower;
        
        public override void CalculateResultSet()
        {
            // Only trackers with a connected subgenerator count. IsSourceSetValid checks that each
            // of them has PowerOnCable, so Value is read here without a null check. With no
            // connected trackers the sum is 0.
            var powerOnCablesIn = Subinstallation.MPPTrackers.Where(x=>x.ConnectedSubgenerator != null).Sum(x => x.CableLossesDc.PowerOnCable.Value);
            // PhaseCount is 3 for a three-phase layout and 1 otherwise. InternalGridVoltage.Value
            // relies on the HasValue check in IsSourceSetValid.
            resultCurrent = CableCalculations.CalculateCurrentAC1(Subinstallation.Inverter.PInvACmax, powerOnCablesIn,
                Subinstallation.Inverter.EtaInvEuropean, new CalculationValues.PowerGridValues() { Grid = Project.PowerGrid.GridCode, GridVoltage = Project.InternalGridVoltage.Value, IsMediumVoltage = Project.PowerGrid.IsMediumVoltage, PhaseCount = Project.UsesTriPhaseLayout ? 3 : 1});
            // The DC input is scaled by the European efficiency, given in percent, and capped at
            // the inverter's maximum AC power. For example, an input of 100 at 98 gives 98, but
            // with PInvACmax 90 the result is 90.
            resultPower = Math.Min(Subinstallation.Inverter.PInvACmax, powerOnCablesIn * (Subinstallation.Inverter.EtaInvEuropean / 100d));
        }

        public override bool IsSourceSetValid()
        {
            // PowerGrid is checked first because CalculateResultSet reads GridCode and
            // IsMediumVoltage from it.
            if (Project.PowerGrid == null)
                return false;
            
            return Project.InternalGridVoltage.HasValue && Subinstallation.Inverter != null && 
               Subinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null).All(x => x.CableLossesDc.PowerOnCable.HasValue);
        }

        protected override bool RequiresCalculationInternal()
        {
            // Recalculation is requested only while Current is empty; PowerOnCable is not checked.
            return !Subinstallation.CableLossesAc1.Current.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(Subinstallation.CableLossesAc1, x => x.Current, resultCurrent);
            ChangeEmitter.Add(Subinstallation.CableLossesAc1, x => x.PowerOnCable, resultPower);
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(Subinstallation.CableLossesAc1, x => x.Current);
            ChangeEmitter.AddSetNull(Subinstallation.CableLossesAc1, x => x.PowerOnCable);
            ChangeEmitter.Flush();
        }

        #endregion
    }
}
