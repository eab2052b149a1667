/*
 * Pre-filters inverters for a module layout and bounds how many modules one inverter can take.
 * GetNewInverterList keeps inverters whose maximum AC power fits the generator and whose European
 * efficiency is within 1 % of the best such inverter, sorted by ascending AC power.
 * CalculateConnectableModulesCountBoundaries combines string-length limits from
 * SubgeneratorCalculations with a power-based module count range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Calculation;

namespace RENMENO.EvbeZa.Domain.Calculation
{
    public class ModulauslegungCalculation 
    {
        public static InverterType[] GetNewInverterList(InverterType[] oldList, double pGenMPPMax, out double etaInvMax)
        {
            List<InverterType> returnInverter = new List<InverterType>(oldList);
            etaInvMax = 0.0;
            // The loop runs over oldList while removing from the copy, so the enumeration is never
            // disturbed. etaInvMax ends as the best efficiency among inverters whose PInvACmax
            // does not exceed pGenMPPMax.
            foreach (InverterType curInverter in oldList)
            {
                if (curInverter.PInvACmax > pGenMPPMax)
                {
                    returnInverter.Remove(curInverter);
                }
                else
                {
                    if (curInverter.EtaInvEuropean > etaInvMax)
                    {
                        etaInvMax = curInverter.EtaInvEuropean;
                    }
                }
            }
            // The caller receives this threshold, not the maximum. For example, a best efficiency
            // of 98.0 gives 97.02, so an inverter at 97.0 is dropped.
            etaInvMax = etaInvMax * 0.99;
            // ToArray takes a snapshot so that Remove can be called inside the loop.
            foreach (InverterType curInverter in returnInverter.ToArray())
            {
                if (curInverter.EtaInvEuropean < etaInvMax)
                {
                    returnInverter.Remove(curInverter);
                }
            }

            returnInverter.Sort((x, y) => x.PInvACmax.CompareTo(y.PInvACmax));

            return returnInverter.ToArray();
        }

        public static Tuple<int, int, int, int> CalculateConnectableModulesCountBoundaries(InverterType invType, double powerFactor, 
            double uModMPPmin, double uMod0Tmin, double uModMax, double pModMpp, double nomPowerFromAdjusted, double nomPowerTo)
        {
            int minNrOfModules = 0, maxNrOfModules = 0, modMinCell = 0, modMaxCell = 0;
            double uGenMax = invType.UInvDCmax;

            // String voltage is capped by the lower of the inverter's DC maximum and the module
            // limit.
            double uModInvInput = uGenMax < uModMax ? uGenMax : uModMax;

            SubgeneratorCalculations.CalculateRangeModulesPerString(uModInvInput, invType.UInvPVmin, uModMPPmin, uMod0Tmin, out modMinCell, out modMaxCell);
            minNrOfModules = modMinCell;
            maxNrOfModules = modMaxCell;

            // The tuple order is (min per string, max per string, min count, max count). The max
            // count divides by the lower nominal bound and uses Ceiling; the min count divides by
            // the upper bound and uses Floor. For example, 10000 W effective, 250 W modules and
            // ratios 0.9 and 1.1 give 45 and 36.
            int pGenMaxSA = (int)Math.Ceiling(invType.GetEffectivePowerDC(powerFactor) / (pModMpp * nomPowerFromAdjusted));
            int pGenMinSA = (int)Math.Floor(invType.GetEffectivePowerDC(powerFactor) / (pModMpp * nomPowerTo));

            return Tuple.Create(minNrOfModules,maxNrOfModules,pGenMinSA,pGenMaxSA);  
        }
    }
}
