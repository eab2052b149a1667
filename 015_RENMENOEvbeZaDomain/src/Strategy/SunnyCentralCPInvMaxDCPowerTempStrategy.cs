namespace RENMENO.EvbeZa.Domain.Strategy
{
    /// <summary>
    /// Strategy for the inverter model "RENMENO Sunny Central CP-V1.4-350".
    /// </summary>
    public class SunnyCentralCPInvMaxDCPowerTempStrategy : IInvMaxDCPowerTempStrategy
    {
        /// <summary>
        /// Calculates the temperature factor with the temperature specific formula.
        /// </summary>
        /// <param name="temperature">Temperature in degree celcius</param>
        /// <param name="etaInverter">The inverters conversion efficiency</param>
        /// <param name="acPower">The power that would have to flow on the AC-side of the inverter</param>
        /// <returns>temperature factor according to the linear function</returns>
        public double Calculate(double temperature, double etaInverter, double acPower)
        {
            // The AC power is scaled by the temperature factor before being divided by efficiency,
            // for example 100 / 0.98 * 1.1 ≈ 112.2 at 20 °C.
            return acPower * GetTemperatureFactor(temperature)/ etaInverter;
        }

        /// <summary>
        /// Returns the temperature factor for the actually temperature by a formula
        /// </summary>
        /// <param name="t">Temperature for which the factor shall be retrieved as float</param>
        /// <returns>temperature factor according to the linear function</returns>
        private double GetTemperatureFactor(double t)
        {
            // The piecewise factor: 1.1 up to 25 °C, 1.0 at 50 °C, 0.5 at 55 °C and 0.1 at 60 °C,
            // and 0 above 62 °C.
            if (t <= 25) return 1.1;
            // At 25 °C this yields 1.1, so the first two pieces meet without a step.
            if (t > 25 && t <= 50) return 1 - 0.004 * (t - 50);
            if (t > 50 && t <= 55) return (1 - 0.1 * (t - 50));
            if (t > 55 && t <= 60) return (0.5 - 0.08 * (t - 55));
            if (t > 60 && t <= 62) return (0.1 - 0.05 * (t - 60));
            return 0.0;
        }
    }
}
