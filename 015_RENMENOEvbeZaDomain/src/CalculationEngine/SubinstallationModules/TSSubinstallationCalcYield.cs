/*
 * Recomputes a subinstallation's yearly yield figures from a time-step simulation and writes them
 * back onto the subinstallation. The constructor registers the inverter, grid, location, cable and
 * generator properties whose change invalidates these figures. IsSourceSetValid checks the inputs,
 * and CalculateResultSet takes the MPP trackers whose connected generator is configured and passes
 * their data to TimeStepSimulationCalculations.CalcYield. The result and loss flags are kept in
 * fields, so ApplyResultInternal depends on CalculateResultSet having run first, and
 * InvalidateResultSetInternal resets every output to null.
 */
using System.Linq;
using RENMENO.EvbeZa.Domain.Calculation;
using RENMENO.EvbeZa.Domain.CalculationEngine.Configuration;
using RENMENO.EvbeZa.Domain.CalculationValues;
using RENMENO.EvbeZa.Domain.ManagedEntities;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;

namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
	/// <summary>
	/// Triggers recalculation of the time step that uses the yield algorithm - subinstallation level.
	/// </summary>
	internal class TSSubinstallationCalcYield : AbstractSubinstallationModule
	{
		/// <summary>
		/// Output of the latest CalculateResultSet run; it stays null until a calculation has run,
		/// and ApplyResultInternal reads it.
		/// </summary>
		private SubinstallationCalculationResults result;

		/// <summary>
		/// Set only when a cable-loss flag was on; otherwise it keeps any earlier value, but in
		/// that case ApplyResultInternal never reads it.
		/// </summary>
		private double powerLossAbsolute;

		/// <summary>
		/// The loss flags are copied at calculation time, so ApplyResultInternal decides on the
		/// same settings the result was computed with, even if the project has changed since.
		/// </summary>
		private bool cableLossesAc1Included;

		private bool cableLossesDcIncluded;

		/// <summary>
		/// Initializes a new instance of the <see cref="TSSubinstallationCalcYield" /> class.
		/// </summary>
		/// <param name="subinstallation">The subinstallation.</param>
		/// <param name="resources">The resource provider.</param>
		/// <param name="repository">The managed entity repository.</param>
		public TSSubinstallationCalcYield(Subinstallation subinstallation, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(subinstallation, resources, repository)
		{
			// Inverter
			Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.InverterCount);
			Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.Inverter);
			Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MinMPPVoltage);
			Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.PInvAcEffective);

			// Cables
			Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.PowerGrid);
			Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.Location);
			Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.CalculateDcCableLosses);
			Invalidate.WhenTargetObject(Project).ChangesItsProperty(x => x.CalculateAcCableLosses);
			// For the AC1 cable, only its type, length and material are watched.
			Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => Subinstallation.CableAC1).ChangesItsProperty(x => x.CableType);
			Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => Subinstallation.CableAC1).ChangesItsProperty(x => x.Length);
			Invalidate.WhenAnyObjectOfType<Cable>().ThatIsEqualTo(() => Subinstallation.CableAC1).ChangesItsProperty(x => x.Material);

			// MPP Tracker
			Invalidate.WhenTargetObject(Subinstallation).ChangesItsProperty(x => x.MPPTrackers);
			// These triggers cover the DC cable of each MPP tracker that belongs to this
			// subinstallation.
			Invalidate.WhenAnyObjectOfType<Cable>().ThatIsPartOf(Subinstallation).AndDeclaredAs<MPPTracker>(x => x.CableDC).ChangesItsProperty(x => x.CableType);
			Invalidate.WhenAnyObjectOfType<Cable>().ThatIsPartOf(Subinstallation).AndDeclaredAs<MPPTracker>(x => x.CableDC).ChangesItsProperty(x => x.Length);
			Invalidate.WhenAnyObjectOfType<Cable>().ThatIsPartOf(Subinstallation).AndDeclaredAs<MPPTracker>(x => x.CableDC).ChangesItsProperty(x => x.Material);
			Invalidate.WhenAnyObjectOfType<MPPTracker>().ThatIsPartOf(Subinstallation).ChangesItsProperty(x => x.ConnectedSubgenerator);
			// A change in the number of modules of any connected subgenerator also invalidates the
			// yield.
			Invalidate.WhenAnyObjectOfType<Subgenerator>().ThatIsMemberOf(ConnectedSubgenerators).ChangesItsProperty(x => x.ModulesGen);

			// Generators
			Invalidate.WhenAnyObjectOfType<Generator>().ThatIsMemberOf(ConnectedGenerators).ChangesItsProperty(x => x.IsConfigured);
		}

		/// <summary>
		/// Triggers the actual calculation.
		/// </summary>
		public override void CalculateResultSet()
		{
			// This filter matches the one in IsSourceSetValid, so only trackers that passed
			// validation take part; unconnected trackers and trackers with an unconfigured
			// generator are skipped.
			var calculationSetsDC = (from mppTracker in Subinstallation.MPPTrackers
									 where mppTracker.ConnectedSubgenerator != null && mppTracker.ConnectedSubgenerator.Parent.IsConfigured							 
									 select new
									 {
										 StringCount = (int)mppTracker.ConnectedSubgenerator.StringCount,
										 ModulesPerString = (int)mppTracker.ConnectedSubgenerator.ModulesPerString,
										 CableDataDc = mppTracker.CableDC.AsCalculationData(),
										 ModuleType = mppTracker.ConnectedSubgenerator.Parent.PvModule,
										 MppCalculationData = mppTracker.ConnectedSubgenerator.Parent.MPPCalculationValues
									 }).ToList();

			// The DC flag is read two parent levels up from the managed entity, while the AC flag
			// below is read from Project.
			this.cableLossesDcIncluded = ManagedEntity.Parent.Parent.CalculateDcCableLosses;
			foreach (var calculationSetDc in calculationSetsDC)
			{
				var cableCalculationData = calculationSetDc.CableDataDc;
                // Each DC cable's Include flag follows the project's DC-loss setting.
                cableCalculationData.Include = cableLossesDcIncluded;
			}
			
			var cableDataAc1 = Subinstallation.CableAC1.AsCalculationData();
			this.cableLossesAc1Included = Project.CalculateAcCableLosses;
            cableDataAc1.Include = cableLossesAc1Included;

			// The five arrays come from the same list in the same order, so index i in each refers
			// to the same tracker; any reordering must be applied to all of them.
			int[] inputStringCounts = calculationSetsDC.Select(x => x.StringCount).ToArray();
			int[] inputModulesPerStrings = calculationSetsDC.Select(x => x.ModulesPerString).ToArray();
			MPPCalculationValues[] inputMPPCalculationValues = calculationSetsDC.Select(x => x.MppCalculationData).ToArray();
			ModuleType[] inputModuleTypes = calculationSetsDC.Select(x => x.ModuleType).ToArray();
			CableCalculationData[] inputCableDcs = calculationSetsDC.Select(x => x.CableDataDc).ToArray();

			// The .Value reads depend on IsSourceSetValid having confirmed that these nullable
			// inputs are set; on null they would throw InvalidOperationException.
			this.result = TimeStepSimulationCalculations.CalcYield(
				Project.Location.dT,
				Project.LocationWeatherData.TempSurrounding,
				inputMPPCalculationValues,
				Subinstallation.Inverter,
				Subinstallation.MinMPPVoltage.Value,
				Subinstallation.PowerFactor.Value,
				Subinstallation.PInvAcEffective,
				inputModuleTypes,
				inputStringCounts,
				inputModulesPerStrings,
				Subinstallation.InverterCount.Value,
				inputCableDcs,
				cableDataAc1,
				new PowerGridValues
				{
                    Grid = Project.PowerGrid.GridCode,
					GridVoltage = Project.InternalGridVoltage.Value,
					IsMediumVoltage = Project.PowerGrid.IsMediumVoltage,
					PhaseCount = Project.UsesTriPhaseLayout ? 3 : 1
				});

			// The absolute loss is only needed when some cable loss was counted.
			if (this.cableLossesDcIncluded || this.cableLossesAc1Included)
			{
				// CableLosses is taken as a share of the yield before losses: with 0.05 and a
				// yield of 9500, the loss is 0.05 * 9500 / 0.95 = 500, and 500 / (9500 + 500) =
				// 5%.
				this.powerLossAbsolute = (result.CableLosses * result.YearlyEnergyYield) / (1 - result.CableLosses);
			}
		}

		/// <summary>
		/// Validates the source parameters, that are required for a successful calculation.
		/// </summary>
		/// <returns>Returns true if all required parameters are valid, otherwise false.</returns>
		public override bool IsSourceSetValid()
		{
			// This is the same tracker selection that CalculateResultSet uses.
			var configuredMppTrackers = Subinstallation.MPPTrackers.Where(mpp => mpp.ConnectedSubgenerator != null && mpp.ConnectedSubgenerator.Parent.IsConfigured).ToList();
			var sourceSetValid = true;
			// Every check is combined with &=, so all of them are evaluated and any single failure
			// makes the result false. This count check is needed because All returns true on an
			// empty list.
			sourceSetValid &= configuredMppTrackers.Count > 0;
			sourceSetValid &= configuredMppTrackers.Select(x => x.ConnectedSubgenerator.Parent.MPPCalculationValues).All(x => x.AllValuesValidForYieldCalculation);
			sourceSetValid &= configuredMppTrackers.All(x => x.CableDC.Resistance != null);
			sourceSetValid &= Subinstallation.Inverter != null;
			sourceSetValid &= Subinstallation.InverterCount != null;
			sourceSetValid &= Subinstallation.PowerFactor != null;
			sourceSetValid &= Subinstallation.PInvAcEffective != null;
			// Both the AC1 cable's length and its resistance must be known.
			sourceSetValid &= Subinstallation.CableAC1.TotalLength != null; 
			sourceSetValid &= Subinstallation.CableAC1.Resistance != null;
			sourceSetValid &= Subinstallation.MinMPPVoltage != null;
			sourceSetValid &= Project.LocationWeatherData != null;
			sourceSetValid &= Project.InternalGridVoltage.HasValue;
			sourceSetValid &= Project.PowerGrid != null;
			return sourceSetValid;
		}

		/// <summary>
		/// Returns true if the result set in need of recalculation.
		/// </summary>
		/// <returns>Returns true if the result set in need of recalculation.</returns>
		protected override bool RequiresCalculationInternal() 
		{
			// The result set is complete only when all four figures and the time-step results are
			// set, plus both loss values whenever either loss flag is on.
			if (Subinstallation.InvEffectiveness != null && 
				Subinstallation.PerformanceRatio != null && 
				Subinstallation.YearlyEnergyYield != null && 
				Subinstallation.EnergyUsability != null &&
				(!(Project.CalculateAcCableLosses || Project.CalculateDcCableLosses) ||
				(Subinstallation.CableLossesFromYield.PowerLossAbsolute != null && Subinstallation.CableLossesFromYield.PowerLossRelative != null)) &&
				Subinstallation.TimestepSimulationResults != null) 
			{
				// Everything is present, so recalculation is skipped.
				return false;
			}

			return true;
		}

		/// <summary>
		/// Applies the calulated result sets via private setters.
		/// </summary>
		protected override void ApplyResultInternal()
		{
			// Values are only queued here and take effect together at Flush.
			ChangeEmitter.Add(Subinstallation, x => x.InvEffectiveness, result.InvEffectiveness);
			ChangeEmitter.Add(Subinstallation, x => x.PerformanceRatio, result.PerformanceRatio);
			ChangeEmitter.Add(Subinstallation, x => x.YearlyEnergyYield, result.YearlyEnergyYield);
			ChangeEmitter.Add(Subinstallation, x => x.EnergyUsability, result.EnergyUsability);

			// When neither loss flag was on, the loss values are not written and keep what they
			// held, which is null after an invalidation.
			if (this.cableLossesAc1Included || this.cableLossesDcIncluded)
			{
				ChangeEmitter.Add(Subinstallation.CableLossesFromYield, x => x.PowerLossAbsolute, this.powerLossAbsolute);
				ChangeEmitter.Add(Subinstallation.CableLossesFromYield, x => x.PowerLossRelative, result.CableLosses);
			}

			// The PV power series from the simulation is stored as the time-step results.
			ChangeEmitter.Add(Subinstallation, x => x.TimestepSimulationResults, result.PVPower);
			ChangeEmitter.Flush();
		}

		/// <summary>
		/// Invalidates the previously calculated result set.
		/// </summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(Subinstallation, x => x.InvEffectiveness);
			ChangeEmitter.AddSetNull(Subinstallation, x => x.PerformanceRatio);
			ChangeEmitter.AddSetNull(Subinstallation, x => x.YearlyEnergyYield);
			ChangeEmitter.AddSetNull(Subinstallation, x => x.EnergyUsability);
			// Both loss values are cleared whatever the loss flags are, so
			// RequiresCalculationInternal sees them missing if losses are turned on later.
			ChangeEmitter.AddSetNull(Subinstallation.CableLossesFromYield, x => x.PowerLossAbsolute);
			ChangeEmitter.AddSetNull(Subinstallation.CableLossesFromYield, x => x.PowerLossRelative);
			ChangeEmitter.AddSetNull(Subinstallation, x => x.TimestepSimulationResults);
			ChangeEmitter.Flush();
		}
	}
}
