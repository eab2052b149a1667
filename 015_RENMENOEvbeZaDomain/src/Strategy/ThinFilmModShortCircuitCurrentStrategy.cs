/*
 * Two strategies for a module's short-circuit current: the default one returns the given value,
 * and the thin-film one derives it from the MPP current.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Strategy
{
    public class ThinFilmModShortCircuitCurrentStrategy : IModShortCircuitCurrentStrategy
    {
        public double Calculate(double IModSC, double IModMPP)
        {
            // IModSC is ignored; for example, an IModMPP of 4.6 gives 5.0.
            return IModMPP/0.92;
        }

        public bool IsThinFilm
        {
            get { return true; }
        }
    }
    public class DefaultModShortCircuitCurrentStrategy : IModShortCircuitCurrentStrategy
    {
        public double Calculate(double IModSC, double IModMPP)
        {
            return IModSC;
        }

        public bool IsThinFilm
        {
            get { return false; }
        }
    }
}
