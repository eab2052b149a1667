/*
 * Scales power by the absolute power factor, so a factor of -0.9 on 100 gives 90.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System;

namespace RENMENO.EvbeZa.Domain.Strategy
{
    public class ReactiveInvEffectivePowerStrategy : IInvEffectivePowerStrategy
    {

        public double Calculate(double power, double powerFactor)
        {
            return power * Math.Abs(powerFactor);                
        }

    }
}
