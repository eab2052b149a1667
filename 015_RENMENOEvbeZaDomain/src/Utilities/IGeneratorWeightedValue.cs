/*
 * Computes a value weighted by generator ratios, with overloads for one, two or three generators.
 */
namespace RENMENO.EvbeZa.Domain.Utilities
{
    public interface IGeneratorWeightedValue
    {
        double GetValue(double ratioGenerator1, double ratioGenerator2, double ratioGenerator3);
        double GetValue(double ratioGenerator1, double ratioGenerator2);
        double GetValue(double ratioGenerator1);
    }
}
