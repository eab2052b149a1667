/*
 * Assigns the inverters of each subinstallation to the three AC phases and writes the per-phase
 * counts back as ACPhase1InverterCount, ACPhase2InverterCount and ACPhase3InverterCount. Only
 * subinstallations with both an inverter and an inverter count take part. Without a three-phase
 * layout every inverter goes to the first phase; with one, ImbalanceOptimizer chooses the split.
 * Changes to the layout flag, the subproject list, a subproject's subinstallations, or a
 * subinstallation's inverter or inverter count clear the counts on all subinstallations, so a
 * missing count on any of them calls for a new run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules {
    class DistributeSubinstallationsOnPhases : AbstractProjectModule {
        /// <summary>
        /// In the single-phase case this is a deferred query: Where and Select run only when
        /// ApplyResultInternal enumerates it.
        /// </summary>
        private IEnumerable<PhaseDistribution> result;
        
        public DistributeSubinstallationsOnPhases(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository) {
                Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.UsesTriPhaseLayout);
                Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Subprojects);
                Invalidate.WhenAnyObjectOfType<Subproject>().ThatIsPartOf(Project).ChangesItsProperty(x => x.Subinstallations);
                Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Project).ChangesItsProperty(x => x.InverterCount);
                Invalidate.WhenAnyObjectOfType<Subinstallation>().ThatIsPartOf(Project).ChangesItsProperty(x => x.Inverter);
        }

        public override void CalculateResultSet() {
            var subinstallations = Subinstallations.Where(x => x.Inverter != null && x.InverterCount.HasValue);
            
            if (!Project.UsesTriPhaseLayout) {
                // Example: a subinstallation with five inverters yields {5, 0, 0}, so phase 1
                // carries all five and none are left over.
                result = subinstallations.Select(x => new PhaseDistribution(x) { InvertersLeft = 0, PowerPerInverter = x.Inverter.PInvACnom, InvertersOnPhase = new [] {
                    x.InverterCount.Value, 0, 0
                } });
                return;
            }

            result = ImbalanceOptimizer.GetDistributions(subinstallations);
        }

        public override bool IsSourceSetValid() {
            return Subinstallations.Where(x => x.Inverter != null && x.InverterCount.HasValue).Count() > 0;
        }

        protected override bool RequiresCalculationInternal() {
            // True when any subinstallation lacks at least one of its three phase counts.
            return Subinstallations.Any(x => !(x.ACPhase1InverterCount.HasValue && x.ACPhase2InverterCount.HasValue && x.ACPhase3InverterCount.HasValue));
        }

        protected override void ApplyResultInternal() {
            foreach(PhaseDistribution distribution in result) {
                // InvertersOnPhase is indexed 0 to 2 for phases 1 to 3; all writes are queued and
                // then sent together by the Flush below.
                ChangeEmitter.Add(distribution.Subinstallation, x => x.ACPhase1InverterCount, distribution.InvertersOnPhase[0]);
                ChangeEmitter.Add(distribution.Subinstallation, x => x.ACPhase2InverterCount, distribution.InvertersOnPhase[1]);
                ChangeEmitter.Add(distribution.Subinstallation, x => x.ACPhase3InverterCount, distribution.InvertersOnPhase[2]);
            }

            ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal() {
            foreach (Subinstallation x in Subinstallations) {
                ChangeEmitter.AddSetNull(x, y => y.ACPhase1InverterCount);
                ChangeEmitter.AddSetNull(x, y => y.ACPhase2InverterCount);
                ChangeEmitter.AddSetNull(x, y => y.ACPhase3InverterCount);
            }
            ChangeEmitter.Flush();
        }
    }
}
