/*
 * Plain holder of one subinstallation's calculation results: scalar values as doubles and an array
 * of PV power values, with no logic or checks.
 */
namespace RENMENO.EvbeZa.Domain.CalculationValues
{
    public class SubinstallationCalculationResults
    {
        public double InvEffectiveness { get; set; }
        public double PerformanceRatio { get; set; }
        public double EnergyUsability { get; set; }
        public double SpecEnergyYield { get; set; }
        public double YearlyEnergyYield { get; set; }
        public double CableLosses { get; set; }
        public double[] PVPower { get; set; }
    }
}
