/*
 * Checks a tracker's connected subgenerator against its subinstallation, inverter and project grid
 * limits, and publishes the outcome as per-check traffic-light states on the tracker. The
 * constructor registers the property changes that invalidate the result. IsSourceSetValid gates
 * CalculateResultSet, which fills a SubinstallationState. ApplyResultInternal stores that state
 * and maps the checks to Ok, Warning or Error. InvalidateResultSetInternal clears the stored state
 * to null, which is what RequiresCalculationInternal looks for.
 */
using System;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectState;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.MppTrackerModules
{
    public class MiscSubinstallationState : AbstractMppTrackerModule
    {
        /// <summary>
        /// Written by CalculateResultSet and read by ApplyResultInternal, so a calculation must run
        /// before results are applied.
        /// </summary>
        private SubinstallationState result;

        public MiscSubinstallationState(MPPTracker mppTracker, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            :base(mppTracker, resources, repository)
        {
            // Each trigger names one input read by CalculateResultSet or IsSourceSetValid; a
            // change to any of them discards the stored result.
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.USysMax);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MinUModMax);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MinMPPVoltage);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.PowerFactor);
            Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.Inverter);
            Invalidate.WhenTargetObject(MppTracker).ChangesItsProperty(x => x.ConnectedSubgenerator);
            // The comparison target is supplied as a delegate rather than a fixed value, so it is
            // not captured once at construction.
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => ConnectedSubgenerator).ChangesItsProperty(x => x.UGen0TMin);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => ConnectedSubgenerator).ChangesItsProperty(x => x.UGenMPPdes);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => ConnectedSubgenerator).ChangesItsProperty(x => x.UGenMPPmin);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => ConnectedSubgenerator).ChangesItsProperty(x => x.IGenDCMax);
            Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsEqualTo(() => ConnectedSubgenerator).ChangesItsProperty(x => x.IGenDCSCMax);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.GridVoltageTolerance);
            Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.InternalGridVoltage);
        }

        /// <summary>
        /// Each check stores a bool under its checklist key. Nullable comparisons with a null side
        /// give false.
        /// </summary>
        public override void CalculateResultSet()
        {
            result = new SubinstallationState();

            result.SetValueState(SDChecklistState.UGen0TminCheck, this.ConnectedSubgenerator.UGen0TMin <= this.Subinstallation.USysMax);
            // This check and the next are stored in the result only; ApplyResultInternal maps
            // neither to a tracker state.
            result.SetValueState(SDChecklistState.USysMaxCheckInv, Inverter.UInvDCmax == this.Subinstallation.USysMax);
            result.SetValueState(SDChecklistState.USysMaxCheckPV, this.Subinstallation.MinUModMax == this.Subinstallation.USysMax);

            // A missing minimum MPP voltage becomes 0, so the two checks below pass for any
            // non-negative subgenerator voltage.
            double minimalMPPTvoltage = this.Subinstallation.MinMPPVoltage ?? 0;

            result.SetValueState(SDChecklistState.UGenMPPdesCheck, this.ConnectedSubgenerator.UGenMPPdes >= minimalMPPTvoltage);

            result.SetValueState(SDChecklistState.UGenMPPminCheck, this.ConnectedSubgenerator.UGenMPPmin >= minimalMPPTvoltage);

            // The AC grid voltage is raised by the tolerance before the inverter computes its
            // minimum MPP voltage. Example: 230 with tolerance 0.1 gives 230 × 1.1 = 253. A null
            // grid voltage passes 0. PowerFactor.Value relies on IsSourceSetValid having confirmed
            // a value.
            double minMPPVoltage = this.Inverter.GetMinMPPvoltage((this.Project.InternalGridVoltage ?? 0) * (1 + this.Project.GridVoltageTolerance), this.Subinstallation.PowerFactor.Value);

            result.SetValueState(SDChecklistState.UGenMPPminACCheck, this.ConnectedSubgenerator.UGenMPPmin >= minMPPVoltage);

            result.SetValueState(SDChecklistState.IGenDCmaxCheck, this.ConnectedSubgenerator.IGenDCMax <= this.MppTracker.IInverterDCMaxPerm);

            // The inverter's short-circuit limit is looked up by this tracker's Index. If that
            // tracker has no limit, the check counts as passed.
            if (this.Inverter.IInvSCMax[this.MppTracker.Index].HasValue)
            {
                result.SetValueState(SDChecklistState.IGenDCSCCheck, this.ConnectedSubgenerator.IGenDCSCMax <= this.Inverter.IInvSCMax[this.MppTracker.Index].Value);
            }
            else
            {
                result.SetValueState(SDChecklistState.IGenDCSCCheck, true);
            }
        }

        /// <summary>
        /// Every nullable input compared in CalculateResultSet must be present, except
        /// MinMPPVoltage (defaulted to 0) and the project grid values (grid voltage defaulted to
        /// 0).
        /// </summary>
        public override bool IsSourceSetValid()
        {
            return Subinstallation.USysMax.HasValue
                   && Subinstallation.MinUModMax.HasValue
                   && Subinstallation.PowerFactor.HasValue
                   && this.Subinstallation.Inverter != null
                   && this.MppTracker.IInverterDCMaxPerm.HasValue
                   && this.ConnectedSubgenerator != null
                   && this.ConnectedSubgenerator.UGen0TMin.HasValue
                   && this.ConnectedSubgenerator.UGenMPPdes.HasValue
                   && this.ConnectedSubgenerator.UGenMPPmin.HasValue
                   && this.ConnectedSubgenerator.IGenDCMax.HasValue
                   && this.ConnectedSubgenerator.IGenDCSCMax.HasValue;
        }

        /// <summary>
        /// InvalidateResultSetInternal sets SubinstallationState to null, so a null value marks the
        /// result as needing recalculation.
        /// </summary>
        protected override bool RequiresCalculationInternal()
        {
            return MppTracker.SubinstallationState == null;
        }

        /// <summary>
        /// A check left unset counts as failed through ?? false. Failing the open-circuit voltage
        /// or short-circuit current check gives Error; the others give Warning.
        /// </summary>
        protected override void ApplyResultInternal()
        {
            ChangeEmitter.Add(MppTracker, x => x.SubinstallationState, result);

            if ((result.IsUGen0TminCheck ?? false) == true)
            {
                ChangeEmitter.Add(MppTracker, x => x.UGen0TminState, ProjectItemStateContainer.Ok());
            }
            else
            {
                ChangeEmitter.Add(MppTracker, x => x.UGen0TminState, ProjectItemStateContainer.Error());
            }
            if ((result.IsUGenMPPdesCheck ?? false) == true)
            {
                ChangeEmitter.Add(MppTracker, x => x.UGenMPPDesState, ProjectItemStateContainer.Ok());
            }
            else
            {
                ChangeEmitter.Add(MppTracker, x => x.UGenMPPDesState, ProjectItemStateContainer.Warning());
            }
            // The minimum MPP state is Ok only when the DC minimum and the AC-derived minimum both
            // pass.
            if (((result.IsUGenMPPminCheck ?? false) == true) && ((result.IsUGenMPPminACCheck ?? false) == true))
            {
                ChangeEmitter.Add(MppTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.Ok());
            }
            else
            {
                ChangeEmitter.Add(MppTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.Warning());
            }
            if ((result.IsIGenDCmaxCheck ?? false) == true)
            {
                ChangeEmitter.Add(MppTracker, x => x.IGenDCmaxState, ProjectItemStateContainer.Ok());
            }
            else
            {
                ChangeEmitter.Add(MppTracker, x => x.IGenDCmaxState, ProjectItemStateContainer.Warning());
            }
            if ((result.IsIGenDCSCCheck ?? false) == true)
            {
                ChangeEmitter.Add(MppTracker, x => x.IGenDCSCState, ProjectItemStateContainer.Ok());
            }
            else
            {
                ChangeEmitter.Add(MppTracker, x => x.IGenDCSCState, ProjectItemStateContainer.Error());
            }

            // The queued state changes are written to the tracker only on Flush.
            ChangeEmitter.Flush();
        }

        /// <summary>
        /// All five per-check states return to Undefined alongside the null result.
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            ChangeEmitter.AddSetNull(MppTracker, x => x.SubinstallationState);
            ChangeEmitter.Add(MppTracker, x => x.UGen0TminState, ProjectItemStateContainer.Undefined());
            ChangeEmitter.Add(MppTracker, x => x.UGenMPPDesState, ProjectItemStateContainer.Undefined());
            ChangeEmitter.Add(MppTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.Undefined());
            ChangeEmitter.Add(MppTracker, x => x.IGenDCmaxState, ProjectItemStateContainer.Undefined());
            ChangeEmitter.Add(MppTracker, x => x.IGenDCSCState, ProjectItemStateContainer.Undefined());

            ChangeEmitter.Flush();
        }
    }
}
