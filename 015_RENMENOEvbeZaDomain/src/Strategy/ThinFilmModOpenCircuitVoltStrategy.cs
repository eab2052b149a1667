/*
 * Thin-film strategy: divides UModMPP by 0.8 (40 gives 50) and passes that with the tolerance to
 * CC_Formula.CalcLeerlaufSpgMitToleranz; UMod0 is ignored.
 */
using RENMENO.EvbeZa.CalculationLib;

namespace RENMENO.EvbeZa.Domain.Strategy
{
    public class ThinFilmModOpenCircuitVoltStrategy : IModOpenCircuitVoltStrategy
    {
        public double Calculate(double? toleranceModU0, double UMod0, double UModMPP)
        {
            return CC_Formula.CalcLeerlaufSpgMitToleranz(UModMPP / 0.8, toleranceModU0);
        }

        public bool IsThinFilm
        {
            get { return true; }
        }
    }
}
