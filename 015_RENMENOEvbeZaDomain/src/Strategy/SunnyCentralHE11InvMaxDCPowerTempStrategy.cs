namespace RENMENO.EvbeZa.Domain.Strategy
{
    /// <summary>
    /// Strategy for the inverter model "RENMENO Sunny Central HE11".
    /// </summary>
    public class SunnyCentralHE11InvMaxDCPowerTempStrategy : IInvMaxDCPowerTempStrategy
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
            // Same formula as the CP strategy but with a shorter temperature curve.
            return acPower * GetTemperatureFactor(temperature) / etaInverter;
        }

        /// <summary>
        /// Returns the temperature factor for the actually temperature by a formula
        /// </summary>
        /// <param name="t">Temperature for which the factor shall be retrieved as float</param>
        /// <returns>temperature factor according to the linear function</returns>
        private double GetTemperatureFactor(double t)
        {
            // Between 25 °C and 50 °C the factor falls linearly from 1.1 to 1.0 and drops to 0
            // above 50 °C, so derated power is 0 there.
            if (t <= 25) return 1.1;
            if (t > 25 && t <= 50) return 1 - 0.004 * (t - 50);
            return 0;
        }
    }
}
