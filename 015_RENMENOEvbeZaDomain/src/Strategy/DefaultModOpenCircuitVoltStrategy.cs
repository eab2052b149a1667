/*
 * Open-circuit voltage strategy for non-thin-film modules: returns UMod0 unchanged and ignores the
 * tolerance and the MPP voltage.
 */
using RENMENO.EvbeZa.CalculationLib;

namespace RENMENO.EvbeZa.Domain.Strategy
{
    public class DefaultModOpenCircuitVoltStrategy : IModOpenCircuitVoltStrategy
    {
        public double Calculate(double? toleranceModU0, double UMod0, double UModMPP)
        {
            return UMod0;
        }

        public bool IsThinFilm
        {
            get { return false; }
        }
    }
}
