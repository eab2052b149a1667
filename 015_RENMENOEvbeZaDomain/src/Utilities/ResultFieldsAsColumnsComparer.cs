using System;
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Utilities
{
    /// <summary>
    /// Implements a comparer to compare ResultFields as they should be displayed
    /// in a table with result fields as columns
    /// </summary>
    public class ResultFieldsAsColumnsComparer : IComparer<ResultFields>
    {
        // Contains the ordering of result fields as
        // they should occur when they are shown as
        // columns in a table
        static readonly Dictionary<ResultFields, int> ordering =
            new Dictionary<ResultFields, int> 
            {
                { ResultFields.ModuleCount, 1 },
                { ResultFields.GeneratorPeak, 2 },
                { ResultFields.ACNominalPower, 3 },
                { ResultFields.ACEffectivePower, 4 },
                { ResultFields.PowerFactor, 5 },
                { ResultFields.YearlyEnergyYield, 6 },
                { ResultFields.SpecEnergyYield, 7 },
                { ResultFields.EnergyUsability, 8 },
                { ResultFields.InverterCount, 9 },
                { ResultFields.InvEffectiveness, 10 },
                { ResultFields.PerformanceRatio, 11 },
                { ResultFields.CableLosses, 12 },
                { ResultFields.ImbalanceLoad, 13 }
            };

        #region IComparer<ResultFields> Members

        /// <summary>
        /// Ranks fields by their table column position, from 1 to 13. A field missing from the
        /// ordering map throws KeyNotFoundException.
        /// </summary>
        public int Compare(ResultFields x, ResultFields y)
        {
            return ordering[x].CompareTo( ordering[y] );
        }

        #endregion
    }
}
