/*
 * Linearly interpolates the minimum MPP voltage over the inverter's AC range. For example, AC
 * 200–250 and MPP minimum 300–350 at grid voltage 225 give 325. The power factor is ignored.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Strategy
{
    public class DefaultMinMPPStrategy : IInvMinMPPStrategy
    {
        public double Calculate(double gridVoltage, double powerFactor, InverterType inverter)
        {
            return inverter.UInvMPPminFrom + (gridVoltage - inverter.UInvACFrom) * (inverter.UInvMPPminTo - inverter.UInvMPPminFrom) / (inverter.UInvACTo - inverter.UInvACFrom);
        }
    }
}
