/*
 * Computes the resistance, power loss, voltage drop and loss check of a subinstallation's first AC
 * cable and writes them back onto that cable and its CableLossesAc1 entry. The constructor
 * registers triggers on the inverter, the cable's type, length and material, the project's grid
 * settings and the DC cable losses of the MPP trackers. CalculateResultSet fills the result field,
 * which ApplyResultInternal then writes through ChangeEmitter. InvalidateResultSetInternal clears
 * the same outputs, except the loss state, which it resets to indifferent.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.SubinstallationModules
{
	using RENMENO.EvbeZa.Domain;
	using RENMENO.EvbeZa.Domain.Calculation;
	using RENMENO.EvbeZa.Domain.CalculationValues;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.Domain.ProjectManager;
	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using System.Linq;

	/// <summary>
	/// Handles the calculations for the AC 1 cable of a <see cref="Subinstallation"/>.</summary>
	public class CableLossesAC1 : AbstractSubinstallationModule
	{
		/// <summary>
		/// Holds the output of the last CalculateResultSet call; ApplyResultInternal reads it, so
		/// it must run after a calculation.
		/// </summary>
		private CableCalculationData result;

		/// <summary>
		/// Initializes a new instance of the <see cref="CableLossesAC1"/> class.</summary>
		/// <param name="subInst">The subinstallation.</param>
		/// <param name="resources">Calculation resources.</param>
		/// <param name="repository">ManagedEntity repository.</param>
		public CableLossesAC1(Subinstallation subInst, ICalculationResourceProvider resources, IManagedEntityRepository repository)
			: base(subInst, resources, repository)
		{
		    // define all trigger rules
		    Invalidate.WhenTargetObject<Subinstallation>(this.Subinstallation).ChangesItsProperty(x => x.Inverter);

            // These three rules react to changes on whichever Cable object currently equals the
            // subinstallation's CableAC1.
            Invalidate.WhenAnyObjectOfType<Cable>()
                .ThatIsEqualTo(() => this.Subinstallation.CableAC1)
                .ChangesItsProperty(x => x.CableType);

            Invalidate.WhenAnyObjectOfType<Cable>()
                .ThatIsEqualTo(() => this.Subinstallation.CableAC1)
                .ChangesItsProperty(x => x.Length);

            Invalidate.WhenAnyObjectOfType<Cable>()
                .ThatIsEqualTo(() => this.Subinstallation.CableAC1)
                .ChangesItsProperty(x => x.Material);

		    // WhenTargetObject takes the CableLossesAc1 object present when the constructor runs.
		    Invalidate.WhenTargetObject<CableLosses>(this.Subinstallation.CableLossesAc1).ChangesItsProperty(x => x.Current);
			Invalidate.WhenTargetObject<CableLosses>(this.Subinstallation.CableLossesAc1).ChangesItsProperty(x => x.PowerOnCable);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.InternalGridVoltage);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.UsesTriPhaseLayout);
			Invalidate.WhenTargetObject<Project>(Project).ChangesItsProperty(x => x.PowerGrid);

            Invalidate.WhenTargetObject<Subinstallation>(this.Subinstallation).ChangesItsProperty(x => x.MPPTrackers);

            // Any property change on the DC cable losses of an MPP tracker in this subinstallation
            // invalidates the AC result.
            Invalidate.WhenAnyObjectOfType<CableLosses>().ThatIsPartOf(this.Subinstallation)
                .AndDeclaredAs<MPPTracker>(x => x.CableLossesDc).ChangesAnyProperty();
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.CalculateResultSet"/>.</para></summary>
		public override void CalculateResultSet()
		{
            // The stored length is doubled into the complete length, e.g. a 25 m cable gives 50 m.
            var cableData = this.Subinstallation.CableAC1.AsCalculationData();
            cableData.CompleteCableLength = this.Subinstallation.CableAC1.Length.Value * 2;
            cableData.Current = this.Subinstallation.CableLossesAc1.Current.Value;

		    // Sums the DC power on cable over trackers that have a connected subgenerator;
		    // IsSourceSetValid requires each of these values to be present, so Value does not fail
		    // when validation passed first.
		    double? powerOnCablePre = this.Subinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null).Sum(x => x.CableLossesDc.PowerOnCable.Value);

		    // A complete length above zero goes through the AC cable calculation, with the phase
		    // count set to 3 for a tri-phase layout and 1 otherwise.
		    if (cableData.CompleteCableLength > 0)
			{
				this.result = CableCalculations.CalculateCableResultsAC(			
					cableData,		
                    powerOnCablePre,	
                    this.Subinstallation.Inverter.PInvACmax,	
                    this.Subinstallation.Inverter.EtaInvEuropean,
					new PowerGridValues()
					{
						Grid = this.Project.PowerGrid.GridCode,
						GridVoltage = this.Project.InternalGridVoltage.Value,
						IsMediumVoltage = this.Project.PowerGrid.IsMediumVoltage,
						PhaseCount = Project.UsesTriPhaseLayout ? 3 : 1
					});
			}
			else
			{
				// With zero length the prepared cable data becomes the result as is, with no loss
				// calculation.
				this.result = cableData;
			}
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.IsSourceSetValid"/>.</para></summary>
		public override bool IsSourceSetValid()
		{
			// Requires the grid, grid voltage, inverter, all connected trackers' DC power, the AC
			// current and power, and the cable length.
			return this.Project.PowerGrid != null
				&& Project.InternalGridVoltage != null
				&& this.Subinstallation.Inverter != null
				&& this.Subinstallation.MPPTrackers.Where(x => x.ConnectedSubgenerator != null).All(x => x.CableLossesDc.PowerOnCable.HasValue)
				&& this.Subinstallation.CableLossesAc1.Current.HasValue
				&& this.Subinstallation.CableLossesAc1.PowerOnCable.HasValue
				&& this.Subinstallation.CableAC1.Length.HasValue;
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="FormulaBase.RequiresCalculationInternal"/>.</para></summary>
		protected override bool RequiresCalculationInternal()
		{
			// A calculation is needed as soon as either the total length or the resistance is
			// missing.
			return !this.Subinstallation.CableAC1.TotalLength.HasValue || !this.Subinstallation.CableAC1.Resistance.HasValue;
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.ApplyResultInternal"/>.</para></summary>
		protected override void ApplyResultInternal()
		{
			// Total length and resistance are written for every result, including the zero-length
			// case.
			ChangeEmitter.Add(this.Subinstallation.CableAC1, x => x.TotalLength, result.CompleteCableLength);
			ChangeEmitter.Add(this.Subinstallation.CableAC1, x => x.Resistance, this.result.CableResistance);
			// Loss values and the check state are only written when the complete length is above
			// zero; otherwise they keep their previous values.
			if (result.CompleteCableLength > 0)
			{
			    ChangeEmitter.Add(this.Subinstallation.CableLossesAc1, x => x.PowerLossRelative, this.result.RelativePowerLoss);
				ChangeEmitter.Add(this.Subinstallation.CableLossesAc1, x => x.PowerLossAbsolute, this.result.TotalPowerLoss);
			    ChangeEmitter.Add(this.Subinstallation.CableLossesAc1, x => x.VoltageDrop, this.result.VoltageDrop);

			    ChangeEmitter.Add(this.Subinstallation.CableLossesAc1, x => x.PowerLossState, this.result.PowerLossCheck);
			}
		    ChangeEmitter.Flush();
		}

		/// <summary>	<para>Implements abstract method from base class,</para>
		///				<para>see <see cref="CalculationModuleBase.InvalidateResultSetInternal"/>.</para></summary>
		protected override void InvalidateResultSetInternal()
		{
			ChangeEmitter.AddSetNull(this.Subinstallation.CableAC1, x => x.TotalLength);
			ChangeEmitter.AddSetNull(this.Subinstallation.CableAC1, x => x.Resistance);
			ChangeEmitter.AddSetNull(this.Subinstallation.CableLossesAc1, x => x.PowerLossRelative);
			ChangeEmitter.AddSetNull(this.Subinstallation.CableLossesAc1, x => x.PowerLossAbsolute);
			ChangeEmitter.AddSetNull(this.Subinstallation.CableLossesAc1, x => x.VoltageDrop);

		    // The loss state is reset to the indifferent check value, not to null.
		    ChangeEmitter.Add(this.Subinstallation.CableLossesAc1, x => x.PowerLossState, Check.CHECK_INDIFFERENT);

			ChangeEmitter.Flush();
		}
	}
}
