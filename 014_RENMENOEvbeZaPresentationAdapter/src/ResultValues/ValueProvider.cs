/*
 * Maps each result field to one abstract value getter, so callers can fetch any result value by
 * field. The static table is shared by every subclass, but each lambda reads a virtual property on
 * the instance passed in, so GetValue returns that subclass's override.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using RENMENO.EvbeZa.Contracts.Types;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Domain.ProjectState;
using RENMENO.EvbeZa.PresentationAdapter.ManagedEntities.Adapters;
using RENMENO.EvbeZa.PresentationAdapter.UnitsOfMeasure;
using String = System.String;

namespace RENMENO.EvbeZa.PresentationAdapter.ResultValues
{
  abstract class ValueProvider
  {
		/// <summary>
		/// Sixteen entries, one for each abstract property below; a field with no entry here cannot
		/// be served. Supporting a new result field needs both a table entry and a matching
		/// abstract property.
		/// </summary>
		private static readonly Dictionary<ResultFields, Func<ValueProvider, IValueContainer>> providerMethods
			= new Dictionary<ResultFields, Func<ValueProvider, IValueContainer>>
		{
      { ResultFields.ModuleCount,         x => x.ModuleCount       },
      { ResultFields.GeneratorPeak,       x => x.GeneratorPeak     },
      { ResultFields.InverterCount,       x => x.InverterCount     },
      { ResultFields.ACNominalPower,      x => x.ACNominalPower    },
      { ResultFields.ACEffectivePower,    x => x.ACEffectivePower  },
      { ResultFields.EffectivePowerRatio, x => x.EffectivePowerRatio },
      { ResultFields.YearlyEnergyYield,   x => x.YearlyEnergyYield },
      { ResultFields.EnergyUsability,     x => x.EnergyUsability   },
      { ResultFields.InvEffectiveness,    x => x.InvEffectiveness  },
      { ResultFields.PerformanceRatio,    x => x.PerformanceRatio  },
      { ResultFields.SpecEnergyYield,     x => x.SpecEnergyYield   },
      { ResultFields.CableLosses,         x => x.CableLosses       },
      { ResultFields.ImbalanceLoad,       x => x.ImbalanceLoad     },
      { ResultFields.SelfConsumption,     x => x.SelfConsumption   },
      { ResultFields.ConsumptionRatio,    x => x.ConsumptionRatio  },
      { ResultFields.PowerFactor,         x => x.PowerFactor       },
}
;
   

    /// <summary>
    /// Each implementation supplies the container for its field, and the getter is evaluated again
    /// on every GetValue call for that field.
    /// </summary>
    protected abstract IValueContainer ModuleCount { get; }
    protected abstract IValueContainer GeneratorPeak { get; }
    protected abstract IValueContainer InverterCount { get; }
    protected abstract IValueContainer ACNominalPower { get; }
    protected abstract IValueContainer ACEffectivePower { get; }
    protected abstract IValueContainer EffectivePowerRatio { get; }
    protected abstract IValueContainer YearlyEnergyYield { get; }
    protected abstract IValueContainer EnergyUsability { get; }
    protected abstract IValueContainer InvEffectiveness { get; }
    protected abstract IValueContainer PerformanceRatio { get; }
    protected abstract IValueContainer SpecEnergyYield { get; }
    protected abstract IValueContainer CableLosses { get; }
    protected abstract IValueContainer ImbalanceLoad { get; }
    protected abstract IValueContainer SelfConsumption { get; }
    protected abstract IValueContainer ConsumptionRatio { get; }
    protected abstract IValueContainer PowerFactor { get; }

    public IValueContainer GetValue(ResultFields field)
    {
      // The Dictionary indexer throws KeyNotFoundException for a field missing from the table,
      // such as a ResultFields value added without an entry.
      var providerMethod = providerMethods[field];
      return providerMethod(this);
    }
  }
}
