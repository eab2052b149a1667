/*
 * Computes DC voltage, current and power on the cable from a tracker's connected string to its
 * inverter and writes them to the tracker and its CableLossesDc record. The constructor ties
 * invalidation to every input the calculation reads. IsSourceSetValid checks the nullable inputs
 * that CalculateResultSet dereferences with .Value and member access. Results sit in fields from
 * CalculateResultSet until ApplyResultInternal emits them, and InvalidateResultSetInternal nulls
 * the same three outputs.
 */
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
namespace RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules {
    public class CableLossesDCPrerequisites : AbstractMppTrackerModule {
        // ***** same as in the generator since mpp tracker and strings are 1:1 ***************

        private double resultCurrent;
        /// <summary>
        /// Buffered between calculation and apply; resultPower is always resultVoltage times
        /// resultCurrent.
        /// </summary>
        private double resultVoltage;
        private double resultPower;

        // ***************************************************************

        public CableLossesDCPrerequisites(MPPTracker mppTracker, ICalculationResourceProvider resources,
                                          IManagedEntityRepository repository) :
            base(mppTracker, resources, repository) {

            Invalidate.WhenTargetObject(MppTracker).ChangesItsProperty(x => x.ConnectedSubgenerator);
            // The subgenerator is given as a lambda, so it can be read again after the tracker is
            // reconnected.
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => ConnectedSubgenerator).ChangesItsProperty(x => x.ModulesPerString);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => ConnectedSubgenerator).ChangesItsProperty(x => x.IGenDCMax);
            Invalidate.WhenAnyObjectOfType<Generator>().ThatIsEqualTo(() => ConnectedGenerator).ChangesItsProperty(x => x.PvModule);
            // Only the Inverter reference is watched; edits inside the inverter type do not
            // trigger here.
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.Inverter);
        }

        public override void CalculateResultSet() {
            // Module MPP voltage and modules per string give the string voltage; .Value throws if
            // ModulesPerString is unset.
            resultVoltage = CableCalculations.CalculateVoltageDC(ConnectedSubgenerator.Parent.PvModule.UModMPP, ConnectedSubgenerator.ModulesPerString.Value);
            // The inverter's maximum DC power over that voltage is a second current bound, e.g.
            // 5000 / 400 = 12.5, passed with IGenDCMax to CalculateCurrentDC.
            resultCurrent = CableCalculations.CalculateCurrentDC(ConnectedSubgenerator.IGenDCMax.Value, Subinstallation.Inverter.PInvDCmax / resultVoltage);
            resultPower = resultVoltage * resultCurrent;
        }

        public override bool IsSourceSetValid() {
            if (ConnectedSubgenerator != null) {
                // ConnectedGenerator is dereferenced here, relying on a connected subgenerator
                // having a parent.
                return ConnectedSubgenerator.IGenDCMax.HasValue && ConnectedSubgenerator.ModulesPerString.HasValue && 
                    ConnectedGenerator.PvModule != null && Subinstallation.Inverter != null;
            }
            return false;
        }

        protected override bool RequiresCalculationInternal() {
            // Any one of the three outputs missing is enough to recalculate all of them.
            return MppTracker.CableLossesDc.Current == null || MppTracker.VoltageOnCableDC == null || MppTracker.CableLossesDc.PowerOnCable == null;
        }

        protected override void ApplyResultInternal() {
            ChangeEmitter.Add(MppTracker.CableLossesDc, x => x.Current, resultCurrent);
            ChangeEmitter.Add(MppTracker, x => x.VoltageOnCableDC, resultVoltage);
            ChangeEmitter.Add(MppTracker.CableLossesDc, x => x.PowerOnCable, resultPower);
            // Flush emits the three queued changes together.
            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            ChangeEmitter.AddSetNull<CableLosses, double?>(MppTracker.CableLossesDc, x => x.Current);
            ChangeEmitter.AddSetNull<MPPTracker, double?>(MppTracker, x => x.VoltageOnCableDC);
            ChangeEmitter.AddSetNull<CableLosses, double?>(MppTracker.CableLossesDc, x => x.PowerOnCable);
            ChangeEmitter.Flush();
        }
    }
}
