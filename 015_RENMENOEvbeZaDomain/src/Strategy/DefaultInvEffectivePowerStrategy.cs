/*
 * Effective-power strategy that ignores the power factor and returns the power unchanged, so 100
 * stays 100.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;

namespace RENMENO.EvbeZa.Domain.Strategy
{
    public class DefaultInvEffectivePowerStrategy : IInvEffectivePowerStrategy
    {

        public double Calculate(double power, double powerFactor)
        {
            return power;
        }

    }
}
