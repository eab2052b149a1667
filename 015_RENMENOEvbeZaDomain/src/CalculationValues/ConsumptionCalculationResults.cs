/*
 * A data holder for consumption results: self-consumption, feed-in to grid and grid consumption,
 * each given as an absolute value and as a ratio.
 */
namespace RENMENO.EvbeZa.Domain.CalculationValues
{
    public class ConsumptionCalculationResults
    {
        public double SelfConsumptionAbs { get; set; }
        public double SelfConsumptionRatio { get; set; }
        public double FeedInToGridAbs { get; set; }
        public double FeedInToGridRatio { get; set; }
        public double GridConsumptionAbs { get; set; }
        public double GridConsumptionRatio { get; set; }
    }
}
