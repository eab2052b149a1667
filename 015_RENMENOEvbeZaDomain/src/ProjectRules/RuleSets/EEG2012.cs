/*
 * Defines a project rule set that switches on for projects flagged to use EEG 2012, limited to one
 * country and all grid codes. The constructor registers one effective-power ratio limit and four
 * message rules, chosen by generator peak power in watts and by the cutoff opt-in. SetAvailability
 * sends the country-and-grid match to the change emitter as the project's EEG 2012 availability
 * flag, and IsAvailable reads that flag back.
 */
using System;
using System.Linq.Expressions;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectRules.Constant;
using RENMENO.EvbeZa.Domain.ProjectRules.Evaluation;
using RENMENO.EvbeZa.Contracts.Types;

namespace RENMENO.EvbeZa.Domain.ProjectRules.RuleSets
{
    public class EEG2012 : ProjectRuleSet
    {
        public EEG2012()
        {
            Name = "EEG 2012";
            CountryIds.Add(new Guid("6762801F-27C5-4A31-8CD1-9AF8BF8BFD27")); // Germany
            GridCode = GridCode.All;
            ActivateOn(project => project.UsesEEG2012);
            SetupRules();
        }

        private void SetupRules()
        {
            // Peak power is in watts, so 30000d is 30 kWp; the 0.7 cap applies only up to that and
            // only when the project opts in.
            AddProjectRule(
                new EffectivePowerRatioLimit(0.7)
                .ApplyIf(project => project.GeneratorPeakPower <= 30000d && project.ApplyEffectivePowerCutoff));

            AddProjectRule(
                new ProjectMessage(MessageType.Info, "Info_EEG2012_100kWp") {
                    DisplayType = DisplayType.MessageBox
                }
                .ShowWhen(x => x.Project.GeneratorPeakPower > 100000d));

            // The bounds are strict, so a 30000 W project falls to the two messages below, which
            // are chosen by ApplyEffectivePowerCutoff.
            AddProjectRule(
                new ProjectMessage(MessageType.Info, "Info_EEG2012_30_100kWp") {
                    DisplayType = DisplayType.MessageBox
                }
                .ShowWhen(x => x.Project.GeneratorPeakPower > 30000d && x.Project.GeneratorPeakPower < 100000d));

            AddProjectRule(
                new ProjectMessage(MessageType.Info, "Info_EEG2012_30kWohne") {
                    DisplayType = DisplayType.MessageBox
                }
                .ShowWhen(x => x.Project.GeneratorPeakPower <= 30000d && !x.Project.ApplyEffectivePowerCutoff));

            // This hint shows only when an opted-in project exceeds the 0.7 cap. For example, a
            // 25000 W project at ratio 0.8 shows it, but one at exactly 0.7 does not.
            AddProjectRule(
                new ProjectMessage(MessageType.Hint, "Info_EEG2012_30kWmit") {
                    DisplayType = DisplayType.MessageBox
                }
                .ShowWhen(x => x.Project.GeneratorPeakPower <= 30000d && x.Project.ApplyEffectivePowerCutoff && x.Project.EffectivePowerRatio > 0.7)
                );
        }

        public override void SetAvailability(Project target, IChangeEmitter emitter)
        {
            var QualifyByPower = MatchesCountryAndPowerGrid(target);

            // Hands the flag and its computed value to the emitter instead of assigning the
            // property here.
            emitter.Add(target, x => x.IsEEG2012Available, QualifyByPower);
        }

        public override bool IsAvailable(Project target)
        {
            // Returns the stored flag rather than checking country and grid again.
            return target.IsEEG2012Available;
        }
    }
}
