/*
 * Declares a calculation result that carries a settable validity flag.
 */
namespace RENMENO.EvbeZa.Domain.Calculation
{
    public interface ICalculationResult
    {
        bool IsValid { get; set; }
    }
}
