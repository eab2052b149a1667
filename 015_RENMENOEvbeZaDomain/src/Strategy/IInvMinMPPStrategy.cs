using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Strategy {
    /// <summary>
    /// Implementations may depend on the grid, so the same inverter can get a different minimum MPP
    /// voltage per grid voltage and power factor.
    /// </summary>
    public interface IInvMinMPPStrategy {
        /// <summary>
        /// Minimum MPP Voltage
        /// </summary>
        /// <param name="gridVoltage">grid voltage</param>
        /// <param name="powerFactor">power factor</param>
        /// <param name="inverter">inverter</param>
        /// <returns>min. MPP voltage</returns>
        double Calculate(double gridVoltage, double powerFactor, InverterType inverter);
    }
}
