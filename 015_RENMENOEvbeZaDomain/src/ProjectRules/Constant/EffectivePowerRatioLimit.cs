using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Constant
{
	/// <summary>
	/// Sets the maximum effective power ratio that is at maximum used for a design.
	/// </summary>
	public class EffectivePowerRatioLimit: AbstractRule
	{
		/// <summary>
		/// Fixed value given at construction and written to each project the rule applies to.
		/// </summary>
		private double _maxEffectivePowerRatio;

		#region Constructors and Destructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EffectivePowerRatioLimit"/> class.
		/// </summary>
		/// <param name="maxEffectivePowerRatio">The max effective power ratio.</param>
		public EffectivePowerRatioLimit(double maxEffectivePowerRatio)
		{
			_maxEffectivePowerRatio = maxEffectivePowerRatio;
		}

		#endregion

		#region AbstractRule Members

		/// <summary>
		/// The change is only queued here; no Flush is called in this rule.
		/// </summary>
		protected override void ApplyInternal(Project onProject, IList<Infrastructure.GlobalDomainEvents> eventQueue)
		{
			ChangeEmitter.Add(onProject, x => x.MaxEffectivePowerRatio, _maxEffectivePowerRatio);
		}

		/// <summary>
		/// Reset returns the project value to null rather than to a default ratio.
		/// </summary>
		protected override void ResetInternal(Project onProject, IList<Infrastructure.GlobalDomainEvents> eventQueue)
		{
			ChangeEmitter.AddSetNull(onProject, x => x.MaxEffectivePowerRatio);
		}

		#endregion
	}
}
