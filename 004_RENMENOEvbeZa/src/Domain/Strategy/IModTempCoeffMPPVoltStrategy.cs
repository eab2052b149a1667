/*
 * Strategy that computes a double from tempModU0rel, UMod0 and UModMPP, without an IsThinFilm
 * member.
 */
namespace RENMENO.EvbeZa.Domain.Strategy
{
    public interface IModTempCoeffMPPVoltStrategy
    {
        double Calculate(double tempModU0rel, double UMod0, double UModMPP);
    }
}
