/*
 * Checks the phase imbalance of non-virtual subinstallations against a maximum. The base predicate
 * always passes, so only this override marks violations. The constructor also registers the three
 * project phase powers through VerifyOnChangedProperty.
 */
using RENMENO.EvbeZa.Domain.ProjectEntities;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.Utilities;
using RENMENO.EvbeZa.Domain.ProjectRules.Generic;
using RENMENO.EvbeZa.Domain.Infrastructure;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Specialized
{
    public class VDEImbalanceCheck : CompatibilityCheck
    {
        private double _maxImbalanceLoad;

        public VDEImbalanceCheck(double maxImbalanceLoad) 
            : base((inv)=> {return true;})
        {
            this.VerifyOnChangedProperty<Project>(x => x.ACPhase1Power);
            this.VerifyOnChangedProperty<Project>(x => x.ACPhase2Power);
            this.VerifyOnChangedProperty<Project>(x => x.ACPhase3Power);
            _maxImbalanceLoad = maxImbalanceLoad;
        }

        protected override void ApplyInternal(Project onProject, IList<GlobalDomainEvents> eventQueue)
        {
            // Virtual subprojects are excluded from the imbalance calculation.
            var subinstallations = onProject.Subprojects.Where(x => x.IsVirtual == false).SelectMany(x => x.Subinstallations);
            UnbalancedLoadCalculator phaseImbalanceCalculator = new UnbalancedLoadCalculator(subinstallations);

            // Above the limit, only the subinstallation with the largest unbalanced load is
            // marked, and marks already on others stay as they are. At or below the limit, the
            // mark is removed from every subinstallation.
            if (phaseImbalanceCalculator.MaximumUnbalancedLoad > _maxImbalanceLoad)
            {
                Subinstallation culprit = phaseImbalanceCalculator.GetLargestUnbalancedSubinstallation();
                AddViolation(culprit);
            }
            else
            {
                foreach (Subinstallation subinstallation in subinstallations)
                {
                    RemoveViolation(subinstallation);
                }
            }
        }
    }
}
