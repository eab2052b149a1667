/*
 * Keeps a generator's module count and peak power consistent through its PV module's MPP power, in
 * whichever direction IsSizedByPeakPower selects. On invalidation it tells which value the user
 * edited by comparing both with the last computed Count and Result, then sets the flag to match
 * and clears the other value so the next calculation refills it.
 */
namespace RENMENO.EvbeZa.Domain.CalculationEngine.GeneratorModules
{
	using System;
	using RENMENO.EvbeZa.Domain.ManagedEntities;
	using RENMENO.EvbeZa.Domain.ProjectEntities;
	using RENMENO.EvbeZa.Domain.ProjectManager;
	using ProjectEntities = RENMENO.EvbeZa.Domain.ProjectEntities;

	public class MiscGeneratorPeakPower : AbstractGeneratorModule
	{
		/// <summary>
		/// Set while this module emits its own changes to the watched properties;
		/// InvalidateResultSetInternal does nothing while it is true, so those changes are not
		/// taken as user edits.
		/// </summary>
		private bool _isCalculating = false;

		/// <summary>
		/// Last computed peak power, compared against Generator.PeakPower to detect an edit.
		/// </summary>
		public double? Result
		{
			get;
			private set;
		}

		public int? Count
		{
			get;
			private set;
		}

        public MiscGeneratorPeakPower(Generator generator, ICalculationResourceProvider resources, IManagedEntityRepository repository) : base(generator, resources, repository)
		{
			// Subscribe to changes in source properties.
			Invalidate.WhenTargetObject(this.Generator) 
				.ChangesItsProperty(x => x.IsSizedByPeakPower);

			Invalidate.WhenTargetObject(this.Generator) 
				.ChangesItsProperty(x => x.ModuleCount);

			Invalidate.WhenTargetObject(this.Generator) 
				.ChangesItsProperty(x => x.PeakPower);

			Invalidate.WhenTargetObject(this.Generator)
				.ChangesItsProperty(x => x.PvModule);			
		}

		public override void CalculateResultSet()
		{
			// Example: sized by peak power with PeakPower 10100 and PModMPP 250 gives 40.4,
			// rounded up to Count 41; in count mode Count is simply ModuleCount.
			this.Count = this.Generator.IsSizedByPeakPower ? (int)Math.Ceiling(this.Generator.PeakPower.Value / this.Generator.PvModule.PModMPP) : this.Generator.ModuleCount;
			// In peak-power mode ModuleCount has been cleared, so Count is used: 41 × 250 gives
			// Result 10250, which can exceed the requested peak power.
			this.Result = (this.Generator.ModuleCount ?? this.Count) * this.Generator.PvModule.PModMPP;
		}

		public override bool IsSourceSetValid()
		{
			return (this.Generator.ModuleCount.HasValue || this.Generator.PeakPower.HasValue) && this.Generator.PvModule != null;
		}

		protected override bool RequiresCalculationInternal()
		{
			// A calculation is needed while either value is still cleared.
			return this.Generator.ModuleCount.HasValue == false || this.Generator.PeakPower.HasValue == false;
		}

		protected override void ApplyResultInternal()
		{
			this._isCalculating = true;

			// ModuleCount is only written back in peak-power mode, where it is derived; PeakPower
			// is written in both modes.
			if (this.Generator.IsSizedByPeakPower)
			{
				this.ChangeEmitter.Add<Generator, int?>(this.Generator, x => x.ModuleCount, this.Count);
			}

			this.ChangeEmitter.Add(this.Generator, x => x.PeakPower, this.Result);
			this.ChangeEmitter.Flush();

			this._isCalculating = false;
		}

		protected override void InvalidateResultSetInternal()
		{
			if (!this._isCalculating)
			{
				this._isCalculating = true;

				// A peak power differing from the last Result was entered by the user, so sizing
				// switches to peak power and ModuleCount is cleared for recalculation.
				if (this.Generator.PeakPower != null && this.Generator.PeakPower != this.Result)
				{
					this.ChangeEmitter.Add(this.Generator, x => x.IsSizedByPeakPower, true);
					this.ChangeEmitter.AddSetNull(this.Generator, x => x.ModuleCount);
					this.ChangeEmitter.Flush();
				}
				else if (this.Generator.ModuleCount != null && this.Generator.ModuleCount != this.Count)
				{
					this.ChangeEmitter.Add(this.Generator, x => x.IsSizedByPeakPower, false);
					this.ChangeEmitter.AddSetNull(this.Generator, x => x.PeakPower);
					this.ChangeEmitter.Flush();
				}
				else
				{
					// Neither value was edited (for example the PV module changed), so only the
					// derived value for the current mode is cleared.
					this.InvalidateLastCalculatedValue();
				}

				this._isCalculating = false;
			}
		}

		/// <summary>
		/// Sets lastly calculated value to null
		/// </summary>
		private void InvalidateLastCalculatedValue()
		{
			if (this.Generator.IsSizedByPeakPower)
			{
				this.ChangeEmitter.EmitNull(this.Generator, x => x.ModuleCount);
			}
			else
			{
				this.ChangeEmitter.EmitNull(this.Generator, x => x.PeakPower);
			}
		}

		#region Unit Test Hook

		/// <summary>
		/// Unit Test Method, Creates new module utilizing the sourceset of the generator
		/// </summary>
		/// <param name="generator" />
		/// <returns>MiscGeneratorPeakPower</returns>
		public static MiscGeneratorPeakPower CreateTestRig(Generator generator)
		{
			// The test constructor registers no invalidation triggers and passes null resources
			// and repository.
			return new MiscGeneratorPeakPower(generator);
		}

		/// <summary>
		/// Unit Test Constructor, Creates new module utilizing the sourceset of the generator
		/// </summary>
		/// <param name="generator" />
		private MiscGeneratorPeakPower(Generator generator) : base(generator, null, null)
		{
			
		}

		#endregion
	}
}
