/*
 * A project rule that queues changes on ChangeEmitter. Applying it marks the project as demanding
 * a default power factor and sets that factor to the constructor's value; resetting clears the
 * flag and sets the factor back to 1.
 */
using System.Collections.Generic;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Constant
{
    public class DefaultPowerFactor : AbstractRule
    {
        public DefaultPowerFactor(double powerFactor)
        {
            this.powerFactor = powerFactor;
        }

        protected override void ApplyInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
        {
            // When IsActive is true, apply queues nothing.
            if (!IsActive)
            {
                ChangeEmitter.Add(onProject, x => x.DemandsDefaultPowerFactor, true);
                ChangeEmitter.Add(onProject, x => x.DefaultPowerFactor, powerFactor);
            }
        }

        protected override void ResetInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
        {
          ChangeEmitter.Add(onProject, x => x.DemandsDefaultPowerFactor, false);
          ChangeEmitter.Add(onProject, x => x.DefaultPowerFactor, 1d);
        }

        private double powerFactor;
    }
}
