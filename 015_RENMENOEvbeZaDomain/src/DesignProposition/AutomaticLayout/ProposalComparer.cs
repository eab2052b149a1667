/*
 * Defines equality for layout proposals. Two proposals match when they have the same inverter
 * count and, input by input in the same order, the same generator index, modules per string and
 * string count.
 */
using static RENMENO.EvbeZa.Domain.Calculation.SubinstallationCalculations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENMENO.EvbeZa.Domain.DesignProposition.AutomaticLayout
{
    public class ProposalComparer : IEqualityComparer<ResultContainerProposalValues>
    {
        public bool Equals(ResultContainerProposalValues x, ResultContainerProposalValues y)
        {
            bool isEqual = x.InverterCount == y.InverterCount;
            // Inputs are compared by position, so the same inputs in a different order are
            // unequal, and proposals with different input counts are always unequal.
            if (x.ValuesPerInput.Length == y.ValuesPerInput.Length)
            {
                foreach (int i in Enumerable.Range(0, x.ValuesPerInput.Length))
                {
                    isEqual &= IsInputEqual(x.ValuesPerInput[i], y.ValuesPerInput[i]);
                }
            }
            else
            {
                isEqual = false;
            }

            return isEqual;
        }
        
        private bool IsInputEqual(ResultContainerProposalValuesPerInput x, ResultContainerProposalValuesPerInput y)
        {
            return
                x.GeneratorIndex == y.GeneratorIndex && 
                x.ModulesPerString == y.ModulesPerString && 
                x.StringsCount == y.StringsCount;
        }

        public int GetHashCode(ResultContainerProposalValues obj)
        {
            return base.GetHashCode();
        }
    }
}
