/*
 * Turns a subinstallation's per-phase inverter counts and its inverter's nominal AC power into AC
 * power per phase. From these it derives the spread between the strongest and weakest phase, the
 * number of phases in use, and a flag for phase counts exceeding the inverter count. The results
 * are queued on ChangeEmitter and flushed as one batch. A change to any of the five inputs read by
 * CalculateResultSet invalidates them.
 */
using System;
using System.Linq;

using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules {
#region Classes
    public class AGGImbalanceLoad : AbstractSubinstallationModule
    {
        #region private fields
        /// <summary>
        /// Power per phase: inverter count times PInvACnom, divided by 3 for three-phase inverters.
        /// </summary>
        private double phase1Power;
        private double phase2Power;
        private double phase3Power;
        private double imbalanceLoad;
        private int numberOfUsedAcPhases;
        /// <summary>
        /// Can only become true for inverters whose PhasesCount is not 3.
        /// </summary>
        private bool tooManyInvertersOnPhases;
        #endregion

        #region Constructor
        public AGGImbalanceLoad(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base (subinstallation, resources, repository){
            this.Invalidate
                .WhenTargetObject<Subinstallation>(subinstallation)
                .ChangesItsProperty(x => x.ACPhase1InverterCount);
            this.Invalidate
                .WhenTargetObject<Subinstallation>(subinstallation)
                .ChangesItsProperty(x => x.ACPhase2InverterCount);
            this.Invalidate
                .WhenTargetObject<Subinstallation>(subinstallation)
                .ChangesItsProperty(x => x.ACPhase3InverterCount);
            Invalidate.WhenTargetObject<Subinstallation>(subinstallation)
                .ChangesItsProperty(x => x.InverterCount);

            Invalidate.WhenTargetObject<Subinstallation>(subinstallation)
                .ChangesItsProperty(x => x.Inverter);
        }
        #endregion

        public override void CalculateResultSet()
        {
           // A missing phase count counts as 0 here.
           int phase1InverterCount =  Subinstallation.ACPhase1InverterCount ?? 0;
           int phase2InverterCount = Subinstallation.ACPhase2InverterCount ?? 0;
           int phase3InverterCount = Subinstallation.ACPhase3InverterCount ?? 0;

            this.phase1Power = phase1InverterCount * Subinstallation.Inverter.PInvACnom;
            this.phase2Power = phase2InverterCount * Subinstallation.Inverter.PInvACnom;
            this.phase3Power = phase3InverterCount * Subinstallation.Inverter.PInvACnom;

            // A three-phase inverter spreads its power over all phases, so each phase gets a
            // third. For example, 2 inverters at PInvACnom 6000 on phase 1 give 12000 / 3 = 4000.
            if (Subinstallation.Inverter.PhasesCount == 3)
            {
                this.phase1Power /= 3d;
                this.phase2Power /= 3d;
                this.phase3Power /= 3d;
                this.tooManyInvertersOnPhases = false;
            }
            else
            {
                // For example, InverterCount 5 with phase counts 2, 2 and 2 gives 5 < 6, so the
                // flag is set. InverterCount.Value is safe only because IsSourceSetValid requires
                // a value.
                this.tooManyInvertersOnPhases = Subinstallation.InverterCount.Value < phase1InverterCount + phase2InverterCount + phase3InverterCount;
            }

            // ImbalanceLoad is the highest phase power minus the lowest; powers of 4000, 4000 and
            // 0 give 4000.
            double min = Math.Min(this.phase1Power, Math.Min(this.phase2Power, this.phase3Power));
            double max = Math.Max(this.phase1Power, Math.Max(this.phase2Power, this.phase3Power));
            this.imbalanceLoad = max - min;
            // Reset is needed because the field keeps its value between runs.
            this.numberOfUsedAcPhases = 0;

            // Counts the phases with at least one inverter; counts 2, 0 and 1 give 2.
            if (phase1InverterCount > 0)
            {
                this.numberOfUsedAcPhases++;
            }

            if (phase2InverterCount > 0)
            {
                this.numberOfUsedAcPhases++;
            }

            if (phase3InverterCount > 0)
            {
                this.numberOfUsedAcPhases++;
            }
        }

        /// <summary>
        /// All five inputs must be present. Inverter must be non-null because CalculateResultSet
        /// reads its PInvACnom and PhasesCount.
        /// </summary>
        public override bool IsSourceSetValid() {
            return Subinstallation.ACPhase1InverterCount != null
                && Subinstallation.ACPhase2InverterCount != null
                && Subinstallation.ACPhase3InverterCount != null
                && Subinstallation.Inverter != null
                && Subinstallation.InverterCount != null;
        }

        /// <summary>
        /// A calculation is due while any of the five nullable outputs is null;
        /// HasTooManyInvertersOnAcPhases is not checked.
        /// </summary>
        protected override bool RequiresCalculationInternal() {
            return 
                        !(Subinstallation.ACPhase1Power != null
                        && Subinstallation.ACPhase2Power != null
                        && Subinstallation.ACPhase3Power != null
                        && Subinstallation.NumberOfUsedAcPhases != null
                        && Subinstallation.ImbalanceLoad != null);
        }
        /// <summary>
        /// All six results are queued and then emitted together by Flush.
        /// </summary>
        protected override void ApplyResultInternal(){
            this.ChangeEmitter.Add(Subinstallation, x => x.ACPhase1Power, phase1Power);
            this.ChangeEmitter.Add(Subinstallation, x => x.ACPhase2Power, phase2Power);
            this.ChangeEmitter.Add(Subinstallation, x => x.ACPhase3Power, phase3Power);
            this.ChangeEmitter.Add(Subinstallation, x => x.ImbalanceLoad, imbalanceLoad);
            this.ChangeEmitter.Add(Subinstallation, x => x.NumberOfUsedAcPhases, numberOfUsedAcPhases);
            this.ChangeEmitter.Add(Subinstallation, x => x.HasTooManyInvertersOnAcPhases, tooManyInvertersOnPhases);
            this.ChangeEmitter.Flush();
        }
        /// <summary>
        /// The five numeric outputs go back to null, which makes RequiresCalculationInternal true
        /// again. The flag is set to false rather than null.
        /// </summary>
        protected override void InvalidateResultSetInternal(){
            this.ChangeEmitter.AddSetNull(Subinstallation, x => x.ACPhase1Power);
            this.ChangeEmitter.AddSetNull(Subinstallation, x => x.ACPhase2Power);
            this.ChangeEmitter.AddSetNull(Subinstallation, x => x.ACPhase3Power);
            this.ChangeEmitter.AddSetNull(Subinstallation, x => x.ImbalanceLoad);
            this.ChangeEmitter.AddSetNull(Subinstallation, x => x.NumberOfUsedAcPhases);
            this.ChangeEmitter.Add(Subinstallation, x => x.HasTooManyInvertersOnAcPhases, false);
            this.ChangeEmitter.Flush();
        }
    }
#endregion
}
