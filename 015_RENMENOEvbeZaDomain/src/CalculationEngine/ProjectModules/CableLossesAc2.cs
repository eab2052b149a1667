namespace RENMENO.EvbeZa.Domain.CalculationEngine.ProjectModules
{
    using System.Linq;

    using RENMENO.EvbeZa.Domain.Calculation;
    using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
    using RENMENO.EvbeZa.Domain.CalculationValues;
    using RENMENO.EvbeZa.Domain.ManagedEntities;
    using RENMENO.EvbeZa.Domain.ProjectEntities;
    using RENMENO.EvbeZa.Domain.ProjectManager;

    /// <summary>
    /// Contains the calculations for cable losses AC2 and the corresponding dependency configuration
    /// </summary>
    public class CableLossesAc2 : AbstractProjectModule
    {
        /// <summary>
        /// Accumulated cable calculation data, used if no consideration of AC1 and AC2 is needed
        /// </summary>
        private CableCalculationData resultAccumulated;

        /// <summary>
        /// Calculated cable calculation data, used if a consideration of AC1 and AC2 is needed
        /// </summary>
        private CableCalculationData[] result;

        /// <summary>
        /// Initializes a new instance of <see cref="CableLossesAc2"/>.
        /// </summary>
        /// <param name="project">
        /// The project.
        /// </param>
        /// <param name="resources">
        /// Calculation resource provider.
        /// </param>
        /// <param name="repository">
        /// Entity repository.
        /// </param>
        public CableLossesAc2(Project project, ICalculationResourceProvider resources, IManagedEntityRepository repository)
            : base(project, resources, repository)
        {
            // Dependent on power grid, internal grid voltage and UsesTriPhaseLayout, because this determines whether medium or low voltage guideline is used
            Invalidate.WhenTargetObject<Project>(this.Project).ChangesItsProperty(x => x.PowerGrid);
            // A change to the internal grid voltage changes GridVoltage and, with it, every
            // result.
            Invalidate.WhenTargetObject<Project>(this.Project).ChangesItsProperty(x => x.InternalGridVoltage);
            // This switch decides both the phase count (3 or 1) and which result entries are
            // written.
            Invalidate.WhenTargetObject<Project>(this.Project).ChangesItsProperty(x => x.UsesTriPhaseLayout);

            // Dependind on AC Powers, determines the number of inverters in different phases
            Invalidate.WhenTargetObject<Project>(this.Project).ChangesItsProperty(x => x.ACPhase1Power);
            // Phase powers change the inverter count per phase, so per-phase currents and losses
            // follow.
            Invalidate.WhenTargetObject<Project>(this.Project).ChangesItsProperty(x => x.ACPhase2Power);
            // Phase 3 power is tracked the same way as phases 1 and 2.
            Invalidate.WhenTargetObject<Project>(this.Project).ChangesItsProperty(x => x.ACPhase3Power);

            // Dependent on parameters of cable AC2
            Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => this.Project.CableAc2).ChangesItsProperty(x => x.CableType);
            // Length feeds CompleteCableLength, which is the length doubled; for example, 50 m
            // becomes 100 m.
            Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => this.Project.CableAc2).ChangesItsProperty(x => x.Length);
            // Material is watched together with CableType and Length, since all three are cable
            // inputs to the AC2 calculation.
            Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => this.Project.CableAc2).ChangesItsProperty(x => x.Material);

            // Dependency on whether or not the transformer is on the DC or AC side
            Invalidate.WhenTargetObject<Project>(this.Project).ChangesItsProperty(x => x.HasACSubDistribution);

            // If a subinstallation has an AC1 cable losses, then the output current may have changed
            Invalidate.WhenAnyObjectOfType<CableLosses>().ThatIsPartOf(project).AndDeclaredAs<Subinstallation>(x => x.CableLossesAc1).ChangesItsProperty(x => x.Current);
        }

        /// <summary>
        /// Calculates the results.
        /// </summary>
        public override void CalculateResultSet()
        {
            // Non tri-phase case
            CableCalculationData cableLossInput = this.Project.CableAc2.AsCalculationData();

            // HOTFIX: Goal of calculation tool is to compute voltage drop,
            // that is why the cable twice the length is used
            cableLossInput.CompleteCableLength = this.Project.CableAc2.Length.Value * 2;

            // Calculate inverter count per phase
            SubInstallationPhaseDistrib[] subinstallations = this.Subinstallations
                .Where(x => x.InverterCount.HasValue && x.CableLossesAc1.Current.HasValue) // HOTFIX reject null entries
                .Select(x => new SubInstallationPhaseDistrib
                {
                    IAC1 = x.CableLossesAc1.Current.Value,
                    ACPhase1InverterCount = x.ACPhase1InverterCount.Value,
                    ACPhase2InverterCount = x.ACPhase2InverterCount.Value,
                    ACPhase3InverterCount = x.ACPhase3InverterCount.Value,
                    InverterCount = x.InverterCount.Value
                }).ToArray();

            // Perform calculation
            this.result = CableCalculations.CalculateCableResultsAC(cableLossInput, subinstallations, new PowerGridValues
            {
                Grid = this.Project.PowerGrid.GridCode,
                GridVoltage = this.Project.InternalGridVoltage.Value,
                IsMediumVoltage = this.Project.PowerGrid.IsMediumVoltage,
                PhaseCount = this.Project.UsesTriPhaseLayout ? 3 : 1
            });

            // Finally, aggregate information if no consideration of powers in different phases is needed
            if (!this.Project.UsesTriPhaseLayout)
            {
                // UsedAcPhases holds an index into result, not a phase number, so slot 0 (N) is
                // valid here. IsSourceSetValid requires at least one entry, so [0] always exists;
                // only the first used phase is read, and any further entries are ignored.
                int resultIndex = this.Project.UsedAcPhases[0];

                // A fresh object is built instead of reusing result[resultIndex], so later changes
                // to resultAccumulated cannot alter the per-phase array.
                this.resultAccumulated = new CableCalculationData();
                this.resultAccumulated.Current = this.result[resultIndex].Current;
                this.resultAccumulated.ReferencePower = this.result[resultIndex].ReferencePower;
                this.resultAccumulated.RelativePowerLoss = this.result[resultIndex].RelativePowerLoss;
                this.resultAccumulated.TotalPowerLoss = this.result[resultIndex].TotalPowerLoss;
                this.resultAccumulated.PowerLossCheck = this.result[resultIndex].PowerLossCheck;
                this.resultAccumulated.VoltageDrop = this.result[resultIndex].VoltageDrop;
            }
            else
            {
                // In tri-phase layout the totals are combined from all four slots of result (N,
                // L1, L2, L3). Voltage drop and current from this total are not applied; see
                // ApplyResultInternal.
                this.resultAccumulated = CableCalculations.CalculateTotalAC2Result(this.result);
            }
        }

        /// <summary>
        /// Checks if the input data is valid for the calculation.
        /// </summary>
        /// <returns>
        /// A value indicating whether the input data is valid for the calculation.
        /// </returns>
        public override bool IsSourceSetValid()
        {
            // Length is tested for null first because CalculateResultSet reads Length.Value
            // without a guard.
            if (this.Project.CableAc2.Length == null || !this.Project.CableAc2.AllValuesValid())
            {
                return false;
            }

            // HOTFIX: For global dependency managment it is necessary to test if some inverter has been planned
            if (!this.Subinstallations.Any(x => x.InverterCount.HasValue && x.CableLossesAc1.Current.HasValue))
            {
                // This uses the same filter as the inverter distribution in CalculateResultSet. If
                // no subinstallation passes it, the calculation would get an empty distribution,
                // so the module stays invalid until at least one inverter with an AC1 current
                // exists.
                return false;
            }

            // PowerGrid must be present because GridCode and IsMediumVoltage are read from it
            // without a guard.
            if (this.Project.PowerGrid == null)
            {
                return false;
            }

            // InternalGridVoltage.Value is read in CalculateResultSet, and UsedAcPhases[0] is read
            // in single-phase layout. Both must be present, and UsedAcPhases must not be empty.
            if (this.Project.InternalGridVoltage.HasValue && this.Project.UsedAcPhases != null)
            {
                return this.Project.UsedAcPhases.Length > 0;
            }

            // Without a grid voltage or a list of used phases, the source set is invalid.
            return false;
        }

        /// <summary>
        /// Checks if the calculation is required
        /// </summary>
        /// <returns>A bool indicating whether the calculation is required</returns>
        protected override bool RequiresCalculationInternal()
        {
            // The AC2 cable only matters when the project has an AC sub-distribution; without one,
            // nothing is calculated.
            if (!this.Project.HasACSubDistribution)
            {
                return false;
            }

            // For a null Length, "> 0" is already false by the rules of lifted operators, so the
            // null test after it never changes the result. A calculation runs only when a cable
            // length is set and either the relative or the absolute loss is still missing.
            return this.Project.CableAc2.Length > 0
                    && this.Project.CableAc2.Length != null
                    && (this.Project.CableLossesAc2.PowerLossRelative == null
                        || this.Project.CableLossesAc2.PowerLossAbsolute == null);
        }

        /// <summary>
        /// Applies results to the object model
        /// </summary>
        protected override void ApplyResultInternal()
        {
            // The total AC2 entry gets the losses, check state and power in both layouts.
            ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2, x => x.PowerLossRelative, this.resultAccumulated.RelativePowerLoss);
            ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2, x => x.PowerLossAbsolute, this.resultAccumulated.TotalPowerLoss);
            ChangeEmitter.Add(this.Project.CableLossesAc2, x => x.PowerLossState, this.resultAccumulated.PowerLossCheck);

            // Common values
            ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2, x => x.PowerOnCable, this.resultAccumulated.ReferencePower);

            // Only the single-phase branch writes voltage drop and current to the total AC2 entry.
            // In tri-phase layout these values are per phase and go to the N/L1/L2/L3 entries.
            if (!this.Project.UsesTriPhaseLayout)
            {
                // Not tri-phase: apply general calculation a second time overwriting
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2, x => x.VoltageDrop, this.resultAccumulated.VoltageDrop);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2, x => x.Current, this.resultAccumulated.Current);
            }
            else
            {
                // For general calc: Nothing needs to be set
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2, x => x.VoltageDrop, null);
                // Both values are explicitly set to null, so a value left over from an earlier
                // single-phase run does not stay on the total AC2 entry.
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2, x => x.Current, null);

                // tri-phase: Apply different calculation results and overwrite
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.PowerLossRelative, this.result[0].RelativePowerLoss);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.PowerLossAbsolute, this.result[0].TotalPowerLoss);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.PowerOnCable, this.result[0].ReferencePower);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.VoltageDrop, this.result[0].VoltageDrop);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.Current, this.result[0].Current);

                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.PowerLossRelative, this.result[1].RelativePowerLoss);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.PowerLossAbsolute, this.result[1].TotalPowerLoss);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.PowerOnCable, this.result[1].ReferencePower);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.VoltageDrop, this.result[1].VoltageDrop);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.Current, this.result[1].Current);

                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.PowerLossRelative, this.result[2].RelativePowerLoss);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.PowerLossAbsolute, this.result[2].TotalPowerLoss);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.PowerOnCable, this.result[2].ReferencePower);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.VoltageDrop, this.result[2].VoltageDrop);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.Current, this.result[2].Current);

                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.PowerLossRelative, this.result[3].RelativePowerLoss);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.PowerLossAbsolute, this.result[3].TotalPowerLoss);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.PowerOnCable, this.result[3].ReferencePower);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.VoltageDrop, this.result[3].VoltageDrop);
                ChangeEmitter.Add<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.Current, this.result[3].Current);
            }

            // Flush applies all queued changes together. Before this point no change is visible on
            // the model.
            ChangeEmitter.Flush();
        }

        /// <summary>
        /// Invalidates the result set
        /// </summary>
        protected override void InvalidateResultSetInternal()
        {
            // Every result target is cleared, including the N and L1 to L3 entries in single-phase
            // layout. This way no stale per-phase value survives a switch between layouts.
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2, x => x.VoltageDrop);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2, x => x.Current);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2, x => x.PowerOnCable);
            // The check state is reset to CHECK_INDIFFERENT, not null, which keeps the state at a
            // defined value while no result exists.
            ChangeEmitter.Add(this.Project.CableLossesAc2, x => x.PowerLossState, Check.CHECK_INDIFFERENT);

            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.VoltageDrop);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.Current);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L1, x => x.PowerOnCable);
            ChangeEmitter.Add(this.Project.CableLossesAc2L1, x => x.PowerLossState, Check.CHECK_INDIFFERENT);

            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.VoltageDrop);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.Current);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L2, x => x.PowerOnCable);
            ChangeEmitter.Add(this.Project.CableLossesAc2L2, x => x.PowerLossState, Check.CHECK_INDIFFERENT);

            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.VoltageDrop);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.Current);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2L3, x => x.PowerOnCable);
            ChangeEmitter.Add(this.Project.CableLossesAc2L3, x => x.PowerLossState, Check.CHECK_INDIFFERENT);

            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.PowerLossRelative);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.PowerLossAbsolute);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.VoltageDrop);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.Current);
            ChangeEmitter.AddSetNull<CableLosses, double?>(this.Project.CableLossesAc2N, x => x.PowerOnCable);
            ChangeEmitter.Add(this.Project.CableLossesAc2N, x => x.PowerLossState, Check.CHECK_INDIFFERENT);
            // The reset is queued like an apply and takes effect only with this Flush.
            ChangeEmitter.Flush();
        }
    }
}
