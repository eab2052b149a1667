/*
 * Flags each subinstallation whose inverter fails a supplied predicate. The constructor registers
 * a subproject's Subinstallations and a subinstallation's Inverter through VerifyOnChangedProperty
 * and sets the rule to apply at initialization. ApplyInternal walks the subinstallations of all
 * subprojects, and ResetInternal removes this rule from each of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.Utilities;
using System.Linq.Expressions;
using System.Collections;

namespace RENMENO.EvbeZa.Domain.ProjectRules.Generic
{
    public class CompatibilityCheck : AbstractRule
    {
        /// <summary>
        /// Test applied to each inverter; false marks it incompatible.
        /// </summary>
        Predicate<InverterType > check;

        public CompatibilityCheck(Predicate<InverterType> check)
        {
            this.VerifyOnChangedProperty<Subproject>(x => x.Subinstallations);
            this.VerifyOnChangedProperty<Subinstallation>(x => x.Inverter);
            this.ApplyOnInitialization = true;
            this.check = check;
        }

        protected override void ApplyInternal(Project onProject, IList<Infrastructure.GlobalDomainEvents> eventQueue)
        {
            var subinstallations = onProject.Subprojects.SelectMany(x => x.Subinstallations);
            foreach (Subinstallation subinstallation in subinstallations)
            {
                if (!check(subinstallation.Inverter))
                {
                    AddViolation(subinstallation);
                }
                else
                {
                    RemoveViolation(subinstallation);
                }
            }
        }

        protected override void ResetInternal(Project onProject, IList<Infrastructure.GlobalDomainEvents> eventQueue)
        {
            var subinstallations = onProject.Subprojects.SelectMany(x => x.Subinstallations);
            foreach (Subinstallation subinstallation in subinstallations)
            {
                RemoveViolation(subinstallation);
            }
        }


        /// <summary>
        /// Adding and removing act only on a real change of membership, so ViolatedRules holds this
        /// rule at most once, and the Violations update is emitted only when that set changes.
        /// </summary>
        protected void AddViolation(Subinstallation subinstallation)
        {
            if (!subinstallation.ViolatedRules.Contains(this))
            {
                subinstallation.ViolatedRules.Add(this);
                SetViolations(subinstallation);
            }
        }

        protected void RemoveViolation(Subinstallation subinstallation)
        {
            if (subinstallation.ViolatedRules.Contains(this))
            {
                subinstallation.ViolatedRules.Remove(this);
                SetViolations(subinstallation);
            }
        }

        /// <summary>
        /// The Violations value is rebuilt from the rule-set names of every rule currently violated
        /// on the subinstallation, not just this one, and handed to ChangeEmitter.
        /// </summary>
        private void SetViolations(Subinstallation subinstallation)
        {
            List<string> violatedRules = subinstallation.ViolatedRules.Select(x => x.RuleSet.Name).ToList();
            this.ChangeEmitter.Add(subinstallation, x => x.Violations, violatedRules);
        }
    }

}
