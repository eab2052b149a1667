/*
 * Computes the AC power on each of the three phases for a subproject and the imbalance load
 * between them. A non-virtual subproject sums the per-phase values of its subinstallations. A
 * virtual one spreads its inverters over the phases through ImbalanceOptimizer when the project
 * uses a tri-phase layout or any inverter has three phases; otherwise it puts all nominal AC power
 * on phase 1. The per-phase values written here are what AGGProjectImbalanceLoad sums at project
 * level.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.Utilities;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubprojectModules
{
    public class AGGSubprojectImbalanceLoad : AbstractSubprojectModule
    {
        /// <summary>
        /// Hold the last computed results until ApplyResultInternal writes them onto the
        /// subproject.
        /// </summary>
        private double phase1Power;
        private double phase2Power;
        private double phase3Power;
        private double imbalanceLoad;

        public AGGSubprojectImbalanceLoad(
            Subproject subproject,
            ICalculationResourceProvider resources,
            IManagedEntityRepository repository)
            : base(subproject, resources, repository)
        {
            // Changes to the subinstallation list or to any subinstallation's per-phase power mark
            // the result stale.
            this.Invalidate
                .WhenTargetObject(this.Subproject)
                .ChangesItsProperty(x => x.Subinstallations);
            this.Invalidate
                .WhenAnyObjectOfType<Subinstallation>()
                .ThatIsPartOf(this.Subproject)
                .ChangesItsProperty(x => x.ACPhase1Power);
            this.Invalidate
                .WhenAnyObjectOfType<Subinstallation>()
                .ThatIsPartOf(this.Subproject)
                .ChangesItsProperty(x => x.ACPhase2Power);
            this.Invalidate
                .WhenAnyObjectOfType<Subinstallation>()
                .ThatIsPartOf(this.Subproject)
                .ChangesItsProperty(x => x.ACPhase3Power);
        }

        public override void CalculateResultSet()
        {
            if (!this.Subproject.IsVirtual)
            {
                // Subinstallations without a value on a phase are skipped; if none has one, the
                // phase total is 0.
                this.phase1Power = this.Subproject.Subinstallations.Where(x => x.ACPhase1Power.HasValue).Sum(x => (double)x.ACPhase1Power);
                this.phase2Power = this.Subproject.Subinstallations.Where(x => x.ACPhase2Power.HasValue).Sum(x => (double)x.ACPhase2Power);
                this.phase3Power = this.Subproject.Subinstallations.Where(x => x.ACPhase3Power.HasValue).Sum(x => (double)x.ACPhase3Power);
            }
            else if (this.Project.UsesTriPhaseLayout || this.Subproject.Subinstallations.Any(x => x.Inverter.PhasesCount == 3))
            {
                // AG containing tri-phase inverters
                var subinstallations = this.Subproject.Subinstallations;
                var distributions = ImbalanceOptimizer.GetDistributions(subinstallations);
                // Index 0 to 2 stands for phases 1 to 3; a distribution with PowerPerInverter 3000
                // and InvertersOnPhase 2, 1, 1 adds 6000, 3000 and 3000.
                var phasePowers = Enumerable.Range(0, 3)
                    .Select(i => distributions.Sum(x => x.PowerPerInverter * x.InvertersOnPhase[i]))
                    .ToArray();

                this.phase1Power = phasePowers[0];
                this.phase2Power = phasePowers[1];
                this.phase3Power = phasePowers[2];
            }
            else
            {
                // AG containing mono-phase inverters
                this.phase1Power = this.Subproject.Subinstallations.Sum(x => x.Inverter.PInvACnom * (double)x.InverterCount);
                this.phase2Power = 0;
                this.phase3Power = 0;
            }

            // In the mono-phase branch phases 2 and 3 are 0, so the imbalance there is phase 1
            // minus the smaller of the other two.
            var minPhasePower = Math.Min(this.phase1Power, Math.Min(this.phase2Power, this.phase3Power));
            var maxPhasePower = Math.Max(this.phase1Power, Math.Max(this.phase2Power, this.phase3Power));
            // Phase totals of 6000, 3000 and 3000 give an imbalance load of 3000.
            this.imbalanceLoad = maxPhasePower - minPhasePower;
        }

        public override bool IsSourceSetValid()
        {
            // Every branch requires at least one subinstallation with a value on each phase, even
            // the virtual ones that compute from inverter data.
            return
                this.Subproject.Subinstallations.Where(x => x.ACPhase1Power.HasValue).Count() > 0 &&
                this.Subproject.Subinstallations.Where(x => x.ACPhase2Power.HasValue).Count() > 0 &&
                this.Subproject.Subinstallations.Where(x => x.ACPhase3Power.HasValue).Count() > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            // Unlike the project-level check, a missing ImbalanceLoad alone does not force a
            // recalculation.
            return
                !this.Subproject.ACPhase1Power.HasValue ||
                !this.Subproject.ACPhase2Power.HasValue ||
                !this.Subproject.ACPhase3Power.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            // sets values BEFORE sending the change notification to ensure
            // that the UI is updated after the values have been set
            this.ChangeEmitter.Add(this.Subproject, x => x.ACPhase1Power, this.phase1Power);
            this.ChangeEmitter.Add(this.Subproject, x => x.ACPhase2Power, this.phase2Power);
            this.ChangeEmitter.Add(this.Subproject, x => x.ACPhase3Power, this.phase3Power);
            this.ChangeEmitter.Add(this.Subproject, x => x.ImbalanceLoad, this.imbalanceLoad);
            this.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            // All four results are cleared to null before a single Flush.
            this.ChangeEmitter.AddSetNull(this.Subproject, x => x.ACPhase1Power);
            this.ChangeEmitter.AddSetNull(this.Subproject, x => x.ACPhase2Power);
            this.ChangeEmitter.AddSetNull(this.Subproject, x => x.ACPhase3Power);
            this.ChangeEmitter.AddSetNull(this.Subproject, x => x.ImbalanceLoad);
            this.ChangeEmitter.Flush();
        }
    }
}
