/*
 * Manages project rule sets: it marks which sets are available for a project, then applies the
 * rules of sets that are both available and active, writing their changes through a child of the
 * given change emitter. Each apply entry point first creates a fresh child of that emitter as
 * activeEmitter, runs the selected rules against it with the shared event queue, then flushes it
 * and invokes PostProcessingCallback. The two entry points that filter rules skip the flush and
 * the callback when no rule is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENMENO.EvbeZa.Domain.Infrastructure;
using RENMENO.EvbeZa.Domain.ProjectEntities;
using RENMENO.EvbeZa.Domain.ProjectManager;
using RENMENO.EvbeZa.Domain.ProjectRules.RuleSets;
using RENMENO.EvbeZa.Domain.ManagedEntities;

namespace RENMENO.EvbeZa.Domain.ProjectRules
{
    /// <summary>
    /// Controls the lifecycle of rule sets by integrating rules into everyday
    /// calculation processing.
    /// </summary>
    public class RuleManager
    {
        private IList<IProjectRuleSet> ruleSets;
        private IList<GlobalDomainEvents> eventQueue;
        private IChangeEmitter changeEmitter;
        /// <summary>
        /// Replaced by a new child of changeEmitter at the start of each apply call; rules write to
        /// it and FinalizeRuleProcessing flushes it.
        /// </summary>
        private IChangeEmitter activeEmitter;

        /// <summary>
        /// Gets or sets the post processing callback.
        /// </summary>
        /// <value>The post processing callback.</value>
        public Action PostProcessingCallback { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleManager"/> class.
        /// </summary>
        /// <param name="emitter">The emitter.</param>
        public RuleManager(IChangeEmitter emitter, IList<GlobalDomainEvents> eventQueue)
            : this(emitter, eventQueue, new List<IProjectRuleSet>())
        {
            // The chained constructor has already run with an empty list; here the list is
            // replaced by a new one, which InitializeRuleSets fills with the three built-in rule
            // sets.
            this.eventQueue = eventQueue;
            changeEmitter = emitter.CreateChild();
            ruleSets = new List<IProjectRuleSet>();
            InitializeRuleSets();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleManager"/> class.
        /// </summary>
        /// <param name="emitter">The emitter.</param>
        /// <param name="ruleSets">The rule sets.</param>
        public RuleManager(IChangeEmitter emitter, IList<GlobalDomainEvents> eventQueue, IList<IProjectRuleSet> ruleSets)
        {
            this.eventQueue = eventQueue;
            changeEmitter = emitter.CreateChild();
            this.ruleSets = ruleSets;
        }

        private void InitializeRuleSets()
        {
            ruleSets.Add(new BasicEvaluation());
            ruleSets.Add(new VDEARN4105());
            ruleSets.Add(new EEG2012());
        }

        /// <summary>
        /// Initializes the available rule sets.
        /// </summary>
        public void SetAvailableRuleSets(Project target)
        {
            foreach (var ruleSet in ruleSets)
            {
                ruleSet.SetAvailability(target, changeEmitter);
            }

            // Availability changes go to changeEmitter itself, not a per-call child, and are
            // flushed once every set has reported.
            changeEmitter.Flush();
        }

        /// <summary>
        /// Initializes the enabled rule sets.
        /// </summary>
        public void InitializeEnabledRuleSets(Project target)
        {
            activeEmitter = changeEmitter.CreateChild();

            // The query is deferred, so Count below evaluates GetEnabledRules a second time; when
            // it yields no rules, nothing is flushed and the callback does not run.
            var rules = GetEnabledRules(target).Where(x => x.ApplyOnInitialization);
            ApplyProjectRules(rules, target);

            if (rules.Count() > 0)
            {
                FinalizeRuleProcessing();
            }
        }

        /// <summary>
        /// Applies the enabled rule sets.
        /// </summary>
        public void ApplyEnabledRuleSets(Project target)
        {
            activeEmitter = changeEmitter.CreateChild();
            
            var allRules = ruleSets.SelectMany(x => x.Rules);

            var enabledRules = GetEnabledRules(target);
            ApplyProjectRules(enabledRules, target);

            // Rules of every set that is unavailable or inactive for the target; each Contains
            // check evaluates the enabled query again.
            var obsoleteRules = allRules.Where(x => !enabledRules.Contains(x));
            ResetProjectRules(obsoleteRules, target);

            FinalizeRuleProcessing();
        }

        /// <summary>
        /// Applies the enabled rule sets.
        /// </summary>
        public void ApplyEnabledRuleSets(Project target, IEnumerable<EntityEvent> events)
        {
            activeEmitter = changeEmitter.CreateChild();

            var rules = GetEnabledRules(target).Where(x => x.IsAffectedBy(events));
            ApplyProjectRules(rules, target);

            if (rules.Count() > 0)
            {
                FinalizeRuleProcessing();
            }
        }

        private IEnumerable<IProjectRule> GetEnabledRules(Project target)
        {
            // Ordering descending on a bool puts rules whose IsActive is true first, so active
            // rules are applied before inactive ones; the sort is stable, so set order is kept
            // within each group.
            return ruleSets
                .Where(x => x.IsAvailable(target))
                .Where(x => x.IsActive(target))
                .SelectMany(x => x.Rules)
                .OrderByDescending(x => x.IsActive);
        }

        private void ResetProjectRules(IEnumerable<IProjectRule> rules, Project target)
        {
            // Only rules that are currently active are reset; inactive obsolete rules are left
            // untouched.
            var activeRules = rules.Where(x => x.IsActive);

            foreach (var rule in activeRules)
            {
                rule.Reset(target, activeEmitter, eventQueue);
            }
        }

        private void ApplyProjectRules(IEnumerable<IProjectRule> enabledRules, Project target)
        {
            foreach (var rule in enabledRules)
            {
                rule.Apply(target, activeEmitter, eventQueue);
            }
        }

        private void FinalizeRuleProcessing()
        {
            // Runs after every selected rule has written to activeEmitter, so all of their changes
            // go out in one flush before the callback.
            activeEmitter.Flush();

            if (PostProcessingCallback != null)
            {
                PostProcessingCallback();
            }
        }
    }
}
