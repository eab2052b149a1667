/*
 * Computes a maximum DC power from temperature, etaInverter and a DC power.
 */
namespace RENMENO.EvbeZa.Domain.Strategy {
    public interface IInvMaxDCPowerTempStrategy {
        double Calculate(double temperature, double etaInverter, double dcPower);
    }
}
