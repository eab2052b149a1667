/*
 * Computes an inverter's effective power from a power and a power factor.
 */
namespace RENMENO.EvbeZa.Domain.Strategy {
    public interface IInvEffectivePowerStrategy {
        double Calculate(double power, double powerFactor);
    }
}
