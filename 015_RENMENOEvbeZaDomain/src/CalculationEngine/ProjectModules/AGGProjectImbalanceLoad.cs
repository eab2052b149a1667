/*
 * Aggregates the AC power that the project's subprojects report on each of the three phases,
 * derives the imbalance load as the gap between the highest and lowest phase total, and flags an
 * overload when the project demands a limit and the gap exceeds it. The constructor registers
 * which project and subproject property changes invalidate the result. CalculateResultSet fills
 * the private fields, ApplyResultInternal copies them onto the project through the change emitter,
 * and InvalidateResultSetInternal clears them again.
 */
using System;
using System.Linq;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    public class AGGProjectImbalanceLoad : AbstractProjectModule
    {
        /// <summary>
        /// Results of the last CalculateResultSet, held until ApplyResultInternal writes them onto
        /// the project.
        /// </summary>
        private double phase1Power;
        private double phase2Power;
        private double phase3Power;
        private double imbalanceLoad;
        private bool imbalanceOverload;

        public AGGProjectImbalanceLoad(
            Project project,
            ICalculationResourceProvider resources,
            IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            // A change to the limit switch, the limit value, the subproject list or any
            // subproject's per-phase power marks the result stale.
            this.Invalidate
                .WhenTargetObject(this.Project)
                .ChangesItsProperty(x => x.DemandsMaxImbalanceLoad);
            this.Invalidate
                .WhenTargetObject(this.Project)
                .ChangesItsProperty(x => x.MaxImbalanceLoad);
            this.Invalidate
                .WhenTargetObject(this.Project)
                .ChangesItsProperty(x => x.Subprojects);
            this.Invalidate
                .WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(this.Project)
                .ChangesItsProperty(x => x.ACPhase1Power);
            this.Invalidate
                .WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(this.Project)
                .ChangesItsProperty(x => x.ACPhase2Power);
            this.Invalidate
                .WhenAnyObjectOfType<Subproject>()
                .ThatIsPartOf(this.Project)
                .ChangesItsProperty(x => x.ACPhase3Power);
        }

        public override void CalculateResultSet()
        {
            // Reset on every run so that a previous true does not survive once the limit is
            // switched off or removed.
            this.imbalanceOverload = false;
            // Subprojects with no value on a phase are skipped; if none has one, the phase total
            // is 0.
            this.phase1Power = this.Subprojects.Where(x => x.ACPhase1Power.HasValue).Sum(x => (double)x.ACPhase1Power);
            this.phase2Power = this.Subprojects.Where(x => x.ACPhase2Power.HasValue).Sum(x => (double)x.ACPhase2Power);
            this.phase3Power = this.Subprojects.Where(x => x.ACPhase3Power.HasValue).Sum(x => (double)x.ACPhase3Power);

            // With phase totals 10, 7 and 12, the minimum is 7, the maximum is 12 and the
            // imbalance load is 5.
            double minPhasePower = Math.Min(this.phase1Power, Math.Min(this.phase2Power, this.phase3Power));
            double maxPhasePower = Math.Max(this.phase1Power, Math.Max(this.phase2Power, this.phase3Power));

            this.imbalanceLoad = maxPhasePower - minPhasePower;

            if (this.Project.DemandsMaxImbalanceLoad && this.Project.MaxImbalanceLoad != null)
            {
                // The comparison is strict, so a limit of 5 with an imbalance of exactly 5 is not
                // an overload.
                this.imbalanceOverload = (this.Project.MaxImbalanceLoad.Value < this.imbalanceLoad);
            }
        }

        public override bool IsSourceSetValid()
        {
            // Each phase needs at least one subproject with a value, though the three values may
            // come from different subprojects.
            return
                this.Subprojects.Where(x => x.ACPhase1Power.HasValue).Count() > 0 &&
                this.Subprojects.Where(x => x.ACPhase2Power.HasValue).Count() > 0 &&
                this.Subprojects.Where(x => x.ACPhase3Power.HasValue).Count() > 0;
        }

        protected override bool RequiresCalculationInternal()
        {
            // True when any of the four stored results is missing; HasImbalanceOverload is not
            // checked.
            return
                !this.Project.ACPhase1Power.HasValue ||
                !this.Project.ACPhase2Power.HasValue ||
                !this.Project.ACPhase3Power.HasValue ||
                !this.Project.ImbalanceLoad.HasValue;
        }

        protected override void ApplyResultInternal()
        {
            // sets values BEFORE sending the change notification to ensure
            // that the UI is updated after the values have been set
            this.ChangeEmitter.Add(this.Project, x => x.ACPhase1Power, this.phase1Power);
            this.ChangeEmitter.Add(this.Project, x => x.ACPhase2Power, this.phase2Power);
            this.ChangeEmitter.Add(this.Project, x => x.ACPhase3Power, this.phase3Power);
            this.ChangeEmitter.Add(this.Project, x => x.ImbalanceLoad, this.imbalanceLoad);
            this.ChangeEmitter.Add(this.Project, x => x.HasImbalanceOverload, this.imbalanceOverload);
            this.ChangeEmitter.Flush();
        }

        protected override void InvalidateResultSetInternal()
        {
            this.ChangeEmitter.AddSetNull(this.Project, x => x.ACPhase1Power);
            this.ChangeEmitter.AddSetNull(this.Project, x => x.ACPhase2Power);
            this.ChangeEmitter.AddSetNull(this.Project, x => x.ACPhase3Power);
            this.ChangeEmitter.AddSetNull(this.Project, x => x.ImbalanceLoad);
            // The overload flag is reset to false rather than cleared to null like the other
            // results.
            this.ChangeEmitter.Add(this.Project, x => x.HasImbalanceOverload, false);
            this.ChangeEmitter.Flush();
        }
    }
}
