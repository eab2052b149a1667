namespace RENMENO.EvbeZa.Domain.Strategy
{
    /// <summary>
    /// Default Strategy for the Inverter Temperature Model.
    /// </summary>
    public class DefaultInvMaxDCPowerTempStrategy : IInvMaxDCPowerTempStrategy
    {
        /// <summary>
        /// Calculates the temperature factor with the default formular which is tolerant to division by zero.
        /// </summary>
        /// <param name="temperature">Temperature in degree celcius</param>
        /// <param name="etaInverter">The inverters conversion efficiency</param>
        /// <param name="acPower">The power that would have to flow on the AC-side of the inverter</param>
        public double Calculate(double temperature, double etaInverter, double acPower)
        {
            // Applies no temperature derating; the temperature parameter is ignored and the result
            // is AC power divided by efficiency.
            return acPower / etaInverter;
        }
    }
}
