/*
 * Strategy that computes a double from IModSC and IModMPP, and exposes IsThinFilm.
 */
namespace RENMENO.EvbeZa.Domain.Strategy
{
    public interface IModShortCircuitCurrentStrategy
    {
        double Calculate(double IModSC, double IModMPP);

        bool IsThinFilm { get; }
    }
}
