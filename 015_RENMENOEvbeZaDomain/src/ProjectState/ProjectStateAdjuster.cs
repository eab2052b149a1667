/*
 * Derives status values for a project tree from the bottom up: generators and subinstallations
 * first, then each subproject, then the project. AdjustProject is the only public entry point. It
 * walks the subprojects, which walk their generators and subinstallations. Each subinstallation
 * has its connected MPP trackers checked electrically by AdjustMppTracker. Each level starts from
 * a base state (Finished or Undefined), folds further states into it through PriorizeWith, and
 * hands the result to the shared IChangeEmitter, either with Emit or with several Add calls
 * followed by Flush.
 */
#region Using Directives

using RENMENO.EvbeZa.Common;
using RENMENO.EvbeZa.Common.Messages;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using System;
using System.Linq;

#endregion

namespace RENMENO.EvbeZa.Domain.ProjectState {
    /// <summary>
    /// Keeps no state besides the emitter. Results leave through the emitter, except the
    /// per-tracker SubinstallationState that AdjustMppTracker returns to AdjustSubinstallation for
    /// aggregation.
    /// </summary>
    class ProjectStateAdjuster {
        /// <summary>
        /// Sink for every computed state; it is set once in the constructor and used by every
        /// method below.
        /// </summary>
        private IChangeEmitter changeEmitter;

        public ProjectStateAdjuster(IChangeEmitter changeEmitter) {
            this.changeEmitter = changeEmitter;
        }

        /// <summary>
        /// Subprojects, and through them generators and subinstallations, are adjusted first. Only
        /// after that are their state properties read here.
        /// </summary>
        public void AdjustProject(Project project) {
            project.Subprojects.Iter(x => AdjustSubproject(x));

            // Starts from Finished, and every condition below only folds another state in through
            // PriorizeWith; none replaces the container outright.
            IProjectItemStateContainer stateContainer = ProjectItemStateContainer.Finished();
            // An empty subproject list yields InProgress. The else branch, which looks for
            // subprojects in progress, is reached only when at least one subproject exists.
            if (project.Subprojects.Count == 0) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.InProgress("Keine Teilprojekte vorhanden"));
            else if (project.Subprojects.Any(x => x.SubprojectState.State == ProjectItemState.InProgress)) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.InProgress("Einige Teilprojekte sind in Arbeit"));
            // Any unconfigured generator in any subproject also marks the project InProgress, here
            // without a message.
            if (project.Subprojects.SelectMany(x => x.Generators).Any(x => x.GeneratorState.State == ProjectItemState.InProgress)) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.InProgress());
            // Reads the subinstallations' Violations lists directly rather than going through the
            // subproject states.
            if (project.Subprojects.SelectMany(x => x.Subinstallations).Any(x => x.Violations.Count > 0)) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.Warning("Nicht alle Teilanlagen erfüllen die gültigen Normen"));
            if (project.Subprojects.Any(x => x.SubprojectState.State == ProjectItemState.Warning)) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.Warning());
            if (project.Subprojects.Any(x => x.SubprojectState.State == ProjectItemState.Error)) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.Error());
            // The combined container becomes the project's ProjectState.
            changeEmitter.Emit(project, x => x.ProjectState, stateContainer);
        }

        private void AdjustSubproject(Subproject subproject) {
            subproject.Generators.Iter(x => AdjustGenerator(x));
            subproject.Subinstallations.Iter(x => AdjustSubinstallation(x));

            IProjectItemStateContainer stateContainer = ProjectItemStateContainer.Finished();
            // No subinstallations yields InProgress. When some exist, any one still InProgress
            // adds the other InProgress message instead.
            if (subproject.Subinstallations.Count == 0) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.InProgress("Keine Teilanlage vorhanden"));
            else if (subproject.Subinstallations.Any(x => x.SubinstallationState.State == ProjectItemState.InProgress)) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.InProgress("Unkonfigurierte Teilanlagen vorhanden"));
            // Every subinstallation state is then folded in as well, so Warning or Error results
            // from AdjustSubinstallation reach the subproject.
            foreach (var subinstallation in subproject.Subinstallations) {
                stateContainer = stateContainer.PriorizeWith(subinstallation.SubinstallationState);
            }
            changeEmitter.Emit(subproject, x => x.SubprojectState, stateContainer);
        }

        /// <summary>
        /// A generator is Finished when IsConfigured and InProgress otherwise; there is no further
        /// case.
        /// </summary>
        private void AdjustGenerator(Generator generator) {
            if (generator.IsConfigured) changeEmitter.Emit(generator, x => x.GeneratorState, ProjectItemStateContainer.Finished());
            else changeEmitter.Emit(generator, x => x.GeneratorState, ProjectItemStateContainer.InProgress());
        }

        /// <summary>
        /// Builds one subinstallation state from its inverter and MPP trackers. Any exception in
        /// here is rethrown wrapped with the subinstallation name, which ends the whole
        /// AdjustProject pass.
        /// </summary>
        private void AdjustSubinstallation(Subinstallation subinstallation) {
            try {
                // Step1: Are there subgenerators to which the Tracker is not connected?
                IProjectItemStateContainer stateContainer = ProjectItemStateContainer.Undefined();
                // Collects extra messages. Only a norm violation adds one, and the messages are
                // attached to the state at the end.
                IStructuredMessages msgContainer = new StructuredMessages();

                Subinstallation parent = subinstallation;
                // Every tracker lands in exactly one of these two arrays, so both being empty
                // means the subinstallation has no trackers at all.
                MPPTracker[] disconnectedMPPTrackers = parent.MPPTrackers.Where(x => x.ConnectedSubgenerator == null).ToArray();
                MPPTracker[] connectedMPPTrackers = parent.MPPTrackers.Where(x => x.ConnectedSubgenerator != null).ToArray();
                // A missing inverter takes precedence over everything else: no tracker is checked
                // or reset, and the state becomes InProgress.
                if (parent.Inverter == null) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.InProgress("KeinWechselrichterausgewählt"));
                else if (connectedMPPTrackers.Length == 0 && disconnectedMPPTrackers.Length == 0) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.Error("keineKombinationen?!"));
                else {
                    if (disconnectedMPPTrackers.Length > 0) {
                        // InProgress is set only when no tracker is connected; with a mix, the
                        // connected trackers below decide the state.
                        if (connectedMPPTrackers.Length == 0) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.InProgress("strEingangNichtVerbunden"));

                        // Disconnected trackers get all five check states reset to Undefined. The
                        // five are queued with Add and sent by one Flush per tracker inside the
                        // loop.
                        foreach (var disconnectedMPPTracker in disconnectedMPPTrackers) {
                            changeEmitter.Add(disconnectedMPPTracker, x => x.UGen0TminState, ProjectItemStateContainer.Undefined());
                            changeEmitter.Add(disconnectedMPPTracker, x => x.UGenMPPDesState, ProjectItemStateContainer.Undefined());
                            changeEmitter.Add(disconnectedMPPTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.Undefined());
                            changeEmitter.Add(disconnectedMPPTracker, x => x.IGenDCmaxState, ProjectItemStateContainer.Undefined());
                            changeEmitter.Add(disconnectedMPPTracker, x => x.IGenDCSCState, ProjectItemStateContainer.Undefined());
                            changeEmitter.Flush();
                        }
                    }

                    if (connectedMPPTrackers.Length > 0) {
                        // 1a) Check the connected subgenerators if they are configured
                        var validSubgenerators = connectedMPPTrackers.Where(x => x.ConnectedSubgenerator.Parent.IsConfigured).ToList();

                        // Trackers whose subgenerator's generator is not configured are skipped
                        // and receive no new check states. Each remaining tracker is checked by
                        // AdjustMppTracker.
                        var result = validSubgenerators.Select(x => new { Tracker = x.IndexLetter, Result = AdjustMppTracker(x) }).ToArray();
                        // If every connected generator is unconfigured, nothing below runs and the
                        // state stays Undefined.
                        if (result.Length > 0) {
                            var total = new SubinstallationState();
                            // Each tracker's result is merged into one total through
                            // SetCompleteState.
                            result.Select(x => x.Result).Iter(x => total.SetCompleteState(x));

                            // The default band is 90 to 110 percent, replaced by the
                            // subinstallation's own limits and then divided by 100. For example,
                            // no limits give 0.9 and 1.1, and a NomPowerRatioMin of 95 gives 0.95.
                            double ratioMin = 90;
                            double ratioMax = 110;
                            if (subinstallation.NomPowerRatioMin.HasValue) ratioMin = subinstallation.NomPowerRatioMin.Value;
                            if (subinstallation.NomPowerRatioMax.HasValue) ratioMax = subinstallation.NomPowerRatioMax.Value;

                            total.AddNomPowerRatioCheckLower(subinstallation.NomPowerRatio.Value, ratioMin / 100);
                            total.AddNomPowerRatioCheckUpper(subinstallation.NomPowerRatio.Value, ratioMax / 100);

                            // The flags are tested in the order OK, OKCond, Warning, Error, and
                            // the first match picks the status key. A total that is in error but
                            // has neither IsErrorPV nor IsErrorInv adds no state here.
                            if (total.IsOK) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.Ok(GetStatus("001")));
                            else if (total.IsOKCond) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.PartlyOk(GetStatus("002")));
                            else if (total.IsWarning) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.Warning(GetStatus("003")));
                            else if (total.IsError) {
                                if (total.IsErrorPV) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.Error(GetStatus("005")));
                                else if (total.IsErrorInv) stateContainer = stateContainer.PriorizeWith(ProjectItemStateContainer.Error(GetStatus("004")));
                            }

                            // The raw aggregated state is stored on the container alongside the
                            // summary chosen above.
                            stateContainer.SubinstallationState = total.State;

                            // Only the first violation becomes a message, however many there are.
                            if (subinstallation.Violations.Count != 0) {
                                var violation = subinstallation.Violations.First();
                                msgContainer = msgContainer.AppendMessage(new SingleMessage("FehlerTxt63", violation));
                            }
                        }
                    }
                }
                // Merges the state and the collected messages into the container emitted as
                // SubinstallationState.
                var container = ProjectItemStateContainer.WithMessages(stateContainer, msgContainer);
                changeEmitter.Emit(subinstallation, x => x.SubinstallationState, container);
            }
            catch (Exception ex) {
                throw new Exception(string.Format("Error on checklist adjustment on '{0}'", subinstallation.Name), ex);
            }
        }

        /// <summary>
        /// Appends the number to a fixed prefix; for example, "003" gives "hilfeStatus003".
        /// </summary>
        private string GetStatus(string statusNum) {
            return "hilfeStatus" + statusNum;
        }

        /// <summary>
        /// Runs the electrical checks for one connected tracker and records each result in a fresh
        /// SubinstallationState. It emits a per-check state on the tracker and returns the state
        /// for aggregation.
        /// </summary>
        private SubinstallationState AdjustMppTracker(MPPTracker mppTracker) {
            var retVal = new SubinstallationState();

            // Setup relevant model components
            InverterType inverterType = mppTracker.Parent.Inverter;
            Subgenerator subGenerator = mppTracker.ConnectedSubgenerator;
            Generator generator = subGenerator.Parent;
            Project project = mppTracker.Parent.Parent.Parent; //<-- hack!!! mppTracker.Subinstallation.Subproject.Project

            // Setup relevant calculation values
            double gridVoltage = project.InternalGridVoltage ?? 0;

            // A missing InternalGridVoltage has already become 0 above. Exceptions thrown by the
            // checks here are caught below and are not propagated.
            try {
                // Cache important checks
                Subinstallation subinstallation = mppTracker.Parent;
                // USysMax is the reference for the first three checks. UGen0TMin must not exceed
                // it, while UInvDCmax and MinUModMax are each tested for equality with it.
                var usysmax = subinstallation.USysMax;
                var UModmax = subinstallation.MinUModMax;
                {
                    // 1. UGen0Tmin <= USysMax
                    retVal.SetValueState(SDChecklistState.UGen0TminCheck, subGenerator.UGen0TMin.Value <= usysmax);
                    // 1a. Inverter input maximum voltage
                    retVal.SetValueState(SDChecklistState.USysMaxCheckInv, inverterType.UInvDCmax == usysmax);
                    // 1b. Max voltage while operation
                    retVal.SetValueState(SDChecklistState.USysMaxCheckPV, UModmax == usysmax);

                    // 2. UGenMPPdes verify
                    double minMPPVoltage = subinstallation.MinMPPVoltage ?? 0;
                    // Without a MinMPPVoltage the bound is 0, so this check and the next one
                    // compare against zero.
                    retVal.SetValueState(SDChecklistState.UGenMPPdesCheck, subGenerator.UGenMPPdes >= minMPPVoltage);

                    // 3. UGenMPPmin verify
                    retVal.SetValueState(SDChecklistState.UGenMPPminCheck, subGenerator.UGenMPPmin >= minMPPVoltage);

                    // 4. UgenMPPmin with Ugrid in reality verify
                    double ugenmppminac100 = inverterType.GetMinMPPvoltage(gridVoltage * (1 + project.GridVoltageTolerance), subinstallation.PowerFactor.Value);
                    // The AC-side minimum is asked from the inverter at the upper tolerated grid
                    // voltage. For example, gridVoltage 400 with GridVoltageTolerance 0.1 passes
                    // 440, together with the power factor.
                    retVal.SetValueState(SDChecklistState.UGenMPPminACCheck, subGenerator.UGenMPPmin >= ugenmppminac100);

                    // C_0201
                    retVal.SetValueState(SDChecklistState.IGenDCmaxCheck, subGenerator.IGenDCMax.Value <= mppTracker.IInverterDCMaxPerm.Value);

                    // C_0203
                    if(inverterType.IInvSCMax[mppTracker.Index].HasValue)
                        retVal.SetValueState(SDChecklistState.IGenDCSCCheck, subGenerator.IGenDCSCMax.Value <= inverterType.IInvSCMax[mppTracker.Index].Value);
                    else
                        retVal.SetValueState(SDChecklistState.IGenDCSCCheck ,true);
                }
            }
            catch (Exception ex) {
                // On any failure, all five tracker check states become SystemError with the
                // exception message and are sent with one Flush.
                changeEmitter.Add(mppTracker, x => x.UGen0TminState, ProjectItemStateContainer.SystemError(ex.Message));
                changeEmitter.Add(mppTracker, x => x.UGenMPPDesState, ProjectItemStateContainer.SystemError(ex.Message));
                changeEmitter.Add(mppTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.SystemError(ex.Message));
                changeEmitter.Add(mppTracker, x => x.IGenDCmaxState, ProjectItemStateContainer.SystemError(ex.Message));
                changeEmitter.Add(mppTracker, x => x.IGenDCSCState, ProjectItemStateContainer.SystemError(ex.Message));
                changeEmitter.Flush();

                // The partly filled result is still returned, so aggregation in
                // AdjustSubinstallation continues.
                return retVal;
            }

            // A failed UGen0Tmin or IGenDCSC check emits Error. The failed MPP-voltage and
            // IGenDCmax checks emit only Warning.
            if (retVal.IsUGen0TminCheck == true) changeEmitter.Emit(mppTracker, x => x.UGen0TminState, ProjectItemStateContainer.Ok());
            else changeEmitter.Emit(mppTracker, x => x.UGen0TminState, ProjectItemStateContainer.Error());

            if (retVal.IsUGenMPPdesCheck == true) changeEmitter.Emit(mppTracker, x => x.UGenMPPDesState, ProjectItemStateContainer.Ok());
            else changeEmitter.Emit(mppTracker, x => x.UGenMPPDesState, ProjectItemStateContainer.Warning());

            if (retVal.IsUGenMPPminCheck == true) changeEmitter.Emit(mppTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.Ok());
            else changeEmitter.Emit(mppTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.Warning());

            // This second emit targets UGenMPPMinState again and gives Ok only when both the
            // UGenMPPmin check above and the AC check pass; only the last Emit per property counts.
            if (retVal.IsUGenMPPminACCheck == true && retVal.IsUGenMPPminCheck == true) changeEmitter.Emit(mppTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.Ok());
            else changeEmitter.Emit(mppTracker, x => x.UGenMPPMinState, ProjectItemStateContainer.Warning());

            if (retVal.IsIGenDCmaxCheck == true) changeEmitter.Emit(mppTracker, x => x.IGenDCmaxState, ProjectItemStateContainer.Ok());
            else changeEmitter.Emit(mppTracker, x => x.IGenDCmaxState, ProjectItemStateContainer.Warning());

            if (retVal.IsIGenDCSCCheck == true) changeEmitter.Emit(mppTracker, x => x.IGenDCSCState, ProjectItemStateContainer.Ok());
            else changeEmitter.Emit(mppTracker, x => x.IGenDCSCState, ProjectItemStateContainer.Error());

            // Returned only when every check ran without an exception.
            return retVal;
        }
    }
}
