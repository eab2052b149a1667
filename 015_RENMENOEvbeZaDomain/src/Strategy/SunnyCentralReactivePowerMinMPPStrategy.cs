/*
 * Two minimum-MPP-voltage strategies. The first passes the power factor and the inverter's
 * UInvMPPminFrom to CC_Formula.CalcMinMPPVoltageSC. The second, at 514, returns UInvMPPminFrom
 * directly. Neither uses the grid voltage.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.CalculationLib;

namespace RENMENO.EvbeZa.Domain.Strategy
{
    public class SunnyCentralReactivePowerMinMPPStrategy : IInvMinMPPStrategy
    {
        public double Calculate(double gridVoltage, double powerFactor, InverterType inverter)
        {
            return CC_Formula.CalcMinMPPVoltageSC(powerFactor, inverter.UInvMPPminFrom);
        }
    }

    public class SunnyCentralDefaultMinMPPStrategy : IInvMinMPPStrategy
    {
        public double Calculate(double gridVoltage, double powerFactor, InverterType inverter)
        {
            return inverter.UInvMPPminFrom;
        }
    }


}
