/*
 * Common base for calculation results, carrying a settable validity flag.
 */
namespace RENMENO.EvbeZa.Domain.Calculation
{
    public abstract class ResultBase : ICalculationResult
    {
        public bool IsValid { get; set; }
    }
}
