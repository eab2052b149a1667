/*
 * Strategy that computes a double from a nullable tolerance, UMod0 and UModMPP, and exposes
 * IsThinFilm.
 */
namespace RENMENO.EvbeZa.Domain.Strategy
{
    public interface IModOpenCircuitVoltStrategy
    {
        double Calculate(double? toleranceModU0, double UMod0, double UModMPP);
        bool IsThinFilm { get; }
    }
}
